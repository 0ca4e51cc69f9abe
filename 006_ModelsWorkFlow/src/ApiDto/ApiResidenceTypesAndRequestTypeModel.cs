/*
 * Pairs a list of residence types with an integer RequestPrint value in one response.
 */
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class ApiResidenceTypesAndRequestTypeModel
    {
        public List<ResidenceTypeModel> ResidenceTypesNavigation { get; set; }
        public int RequestPrint { get; set; }
    }
}
