/*
 * Carries the monthly-effect part of a request update: a double amount, an optional year, period
 * and closing number, a cost center, the creator and creation time, and a fromSaveIndex flag.
 */
using System;

namespace Models.WorkFlow.ApiDto
{
    public class ApiUpdateMonthlyEffectReqPropertyModel
    {
        public double Amount { get; set; }
        public short? PYEAR { get; set; }
        public byte? Period { get; set; }
        public string CostCenter { get; set; }
        public byte? ClosingNumber { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public bool fromSaveIndex { set; get; }
    }
}
