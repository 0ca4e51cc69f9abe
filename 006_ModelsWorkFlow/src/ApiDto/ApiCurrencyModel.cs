/*
 * Carries a currency's byte code with its English and Arabic names.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiCurrencyModel
    {
        public byte CurrencyCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
    }
}
