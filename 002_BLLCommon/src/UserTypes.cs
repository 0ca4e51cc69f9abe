namespace BLL.Common
{
    /// <summary>
    /// The built-in approval roles by UserType.UserTypeCode: 1 section manager, 3 a chosen user
    /// (Models.WorkFlow.UserTypeEnum.Specific_User), 16 department, 17 division and 18 location
    /// manager (the appraisal codes); codes above CompanyDepartments are user types added in the
    /// UserType table.
    /// </summary>
    public enum UserTypes
    {
        SectionManager = 1,
        EmployeeUser = 3,
        HRUser = 4,
        HRUserOper = 5,
        OPSupervisor = 6,
        POSUser = 7,
        PersonalManager = 8,
        HRManager = 9,
        ChiefAccountant = 10,
        FinancialControler = 11,
        GeneralManager = 12,
        GovernmentRelationsOfficer = 13,
        DirectorOfHumanResources = 14,
        Accountant = 15,
        DepartmentManager = 16,
        DivisionManager = 17,
        LocationManager = 18,
        ClaimToStopHighManagementWorkFlow = 19,
        CompanyDepartments = 20
    }
}
