/*
 * Defines field sets for particular request types, each extending RequestFields with the extra
 * values that request type shows. Each caption is looked up from that request type's own resource
 * class. Every added value is a string, including the air ticket dates and the fingerprint time.
 * Any date or time formatting therefore has to be done before the value is assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Models.WorkFlow.Resources;

namespace Models.WorkFlow {
    public class AirTicketRequestFields : RequestFields {

        [Display(ResourceType = typeof(AirTicketRequestRes),
                     Name = "AirTicketFromDateLabel")]
        public string TicketFromDate { get; set; }

        [Display(ResourceType = typeof(AirTicketRequestRes),
                     Name = "AirTicketToDateLabel")]
        public string TicketToDate { get; set; }
    }

    public class FingerPrintRequestFields : RequestFields {

        [Display(ResourceType = typeof(FingerPrintRequestRes),
                     Name = "RequestTimeLabel")]
        public string RequestTime { get; set; }
    }

    public class NewHireRequestFields : RequestFields {

        [Display(ResourceType = typeof(NewHireRequestRes),
               Name = "NameLabel")]
        public string Name { get; set; }

        [Display(ResourceType = typeof(NewHireRequestRes),
                   Name = "Arabic_NameLabel")]
        public string Arabic_Name { get; set; }
    }
}
