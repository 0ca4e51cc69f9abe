/*
 * One file attached to a master request: its name, a one-byte type code, base64 content, and the
 * owning request's code plus a navigation back to that request.
 */
namespace Models.WorkFlow.ClientRequestsDto
{
    public class ApiClientMasterRequestsFileModel
    {
        public int? MasterRequestFileCode { get; set; }
        public int? MasterRequestCode { get; set; }
        public string FileName { get; set; }
        public byte FileType { get; set; }
        public string Filebase64 { get; set; }

        public virtual ApiClientMasterRequestsModel MasterRequestCodeNavigation { get; set; }
    }
}
