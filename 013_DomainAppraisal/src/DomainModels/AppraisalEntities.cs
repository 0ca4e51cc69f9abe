/*
 * Entity classes for AppraisalEntities: promotion statuses, employee evaluations with their
 * categories and evaluator entries in the appraisal schema, and slim maps of the employee,
 * position, level, department and division tables. Each class implements IEntity so that the
 * generic AppraisalRepository can serve it. Only EmployeeEvaluation declares navigations; every
 * other link is a plain code column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DALTATOArchitectureBase.Domain.Entities;

namespace Domain.Appraisal.DomainModels
{
    /// <summary>
    /// With no Table attribute, this class maps to a PromotionStatus table in the default schema.
    /// </summary>
    public class PromotionStatus : IEntity
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int PromotionStatusCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    /// <summary>
    /// One employee's evaluation in a period; the organisation codes are those the employee had
    /// when it was created.
    /// </summary>
    [Table("EmployeeEvaluation", Schema = "appraisal")]
    public class EmployeeEvaluation : IEntity
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeEvaluationCode { get; set; }
        public int EmployeeCode { get; set; }
        public int EvaluationTypeCode { get; set; }
        public int EvaluationPeriodCode { get; set; }
        /// <summary>
        /// These are string codes. DivisionCode and DepartmentCode are the foreign keys of the
        /// navigations below, while SectionCode has none.
        /// </summary>
        public string DivisionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public byte Status { get; set; }
        public double Percentage { get; set; }
        public bool NotEvaluated { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreationDate { get; set; }
        public string CreationDateHijri { get; set; }

        /// <summary>
        /// These navigations are not virtual, so EF does not lazy-load them; they stay null unless
        /// the query uses Include.
        /// </summary>
        [ForeignKey(nameof(DivisionCode))]
        public Division Division { get; set; }
        [ForeignKey(nameof(DepartmentCode))]
        public Department Department { get; set; }
    }

    [Table("EmployeeEvaluationCategory", Schema = "appraisal")]
    public class EmployeeEvaluationCategory : IEntity
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeEvaluationCategoryCode { get; set; }
        /// <summary>
        /// EmployeeEvaluationCode links to the parent evaluation and AppraisalCategoryCode to a
        /// category, but neither has a navigation.
        /// </summary>
        public int EmployeeEvaluationCode { get; set; }
        public int AppraisalCategoryCode { get; set; }
        public double TargetPercentage { get; set; }
        public double ActualPercentage { get; set; }
        public double? CategoryWeightCompetency { get; set; }
        public double? CategoryWeightKpi { get; set; }
    }

    /// <summary>
    /// One evaluator's entry under an evaluation category.
    /// </summary>
    [Table("EmployeeEvaluationItem", Schema = "appraisal")]
    public class EmployeeEvaluationItem : IEntity
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeEvaluationItemCode { get; set; }
        public int EmployeeEvaluationCategoryCode { get; set; }
        public int EvaluatedByEmpCode { get; set; }
    }

    [Table("Employees")]
    public class Employee : IEntity
    {
        /// <summary>
        /// None is needed because EF would otherwise treat an int key as database-generated, while
        /// employee codes are supplied by the caller.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeCode { get; set; }
        public string PositionCode { get; set; }
    }

    [Table("Positions")]
    public class Position : IEntity
    {
        /// <summary>
        /// By EF convention string keys are never database-generated, so the code must be set
        /// before insert.
        /// </summary>
        [Key]
        public string PositionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    [Table("Levels")]
    public class Level : IEntity
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte LevelCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    [Table("Departments")]
    public class Department : IEntity
    {
        [Key]
        public string DepartmentCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    [Table("Divisions")]
    public class Division : IEntity
    {
        [Key]
        public string DivisionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
