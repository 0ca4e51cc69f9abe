/*
 * Carries a contract's byte code with its English and Arabic names.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiContractModel
    {
        public byte ContractCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
    }
}
