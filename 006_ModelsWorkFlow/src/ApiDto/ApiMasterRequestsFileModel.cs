/*
 * Carries one file attached to a master request: its name, its byte file type and its content as a
 * Base64 string, with a link back to the owning request.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiMasterRequestsFileModel
    {
        public int? MasterRequestFileCode { get; set; }
        public int? MasterRequestCode { get; set; }
        public string FileName { get; set; }
        public byte FileType { get; set; }
        public virtual ApiMasterRequestsModel MasterRequestCodeNavigation { get; set; }
        public string Filebase64 { get; set; }
    }
}
