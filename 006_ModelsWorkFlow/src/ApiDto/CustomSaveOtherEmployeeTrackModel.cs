/*
 * Wraps a list of other-employee track rows for one save, with a shared isAdd flag, section codes,
 * a status id and an optional employee code.
 */
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class CustomSaveOtherEmployeeTrackModel
    {
        public List<ApiOtherEmployeeTrackModel> OtherEmployeeTrackList { set; get; }
        public bool isAdd { set; get; }
        public string sectionCodes { get; set; }
        public int statusId { get; set; }
        public int? employeeCode { get; set; }
    }
}
