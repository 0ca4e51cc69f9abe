/*
 * Plain holder for one chart data point: count and value as doubles, a colour, a category label
 * and code, and an untyped FieldCode.
 */
namespace Models.Dashboard
{
    public class ChartModel
    {
        public object FieldCode { get; set; }
        public double count { get; set; }
        public double value { get; set; }
        public string color { get; set; }
        public string category { get; set; }
        public string categoryCode { get; set; }
        


    }
}
