/*
 * Carries one file attached to a request signature: its name, byte type, Base64 content and the
 * step number of that signing, with a link back to the signature record.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiMasterRequestsSignatureFilesModel
    {

        public int MasterRequestSignatureFileCode { get; set; }
        public int MasterRequestSignatureCode { get; set; }
        public string FileName { get; set; }
        public byte FileType { get; set; }
        public string Filebase64 { get; set; }
        public int StepNumber { get; set; }
        public virtual ApiMasterRequestsSignatureModel MasterRequestsSignature { get; set; }
    }
}
