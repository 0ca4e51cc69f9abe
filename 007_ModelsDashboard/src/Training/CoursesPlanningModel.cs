/*
 * Plain row for a course planning view: course name, place, employee and day counts, total hours
 * and a date range.
 */
using System;

namespace Models.Dashboard.Training
{
    public class CoursesPlanningModel
    {
        public string CourseName { get; set; }
        public string TrainingPlace { get; set; }
        public int EmployeesCount { get; set; }
        public int DaysCount { get; set; }
        public int TotalHours { get; set; }
        public int CourseCode { get; set; }
        /// <summary>
        /// Both dates render as year-month-day with no time part, and also in edit fields, because
        /// ApplyFormatInEditMode is set.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime Datafrom { get; set; }
        [System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime DataTo { get; set; }
    }
}
