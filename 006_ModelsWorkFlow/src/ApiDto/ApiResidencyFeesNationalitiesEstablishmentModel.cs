/*
 * Bundles three lookup lists, residency fee types, nationalities and establishments, so a caller
 * can fill all three from one response.
 */
using System.Collections.Generic;
using Models.Common;

namespace Models.WorkFlow.ApiDto
{
    public class ApiResidencyFeesNationalitiesEstablishmentModel
    {
        public List<TypeResidencyFeesModel> ResidenceTypesNavigation { get; set; }
        public List<NationalityModel> NationalityNavigation { get; set; }
        public List<EstablishmentModel> EstablishmentNavigation { get; set; }
    }
}
