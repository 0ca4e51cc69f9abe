namespace Models.WorkFlow.AcademicDto
{
    /// <summary>
    /// Base of the request models that can carry an academic record (award, publication, ...).
    /// </summary>
    public class AcademicTrackModel
    {
    }

    public class AcademicAwardModel
    {
    }

    public class AcademicCoExtraCurricularActivityModel
    {
    }

    public class AcademicCommitteeModel
    {
    }

    public class AcademicPgSupervisionModel
    {
    }

    public class AcademicProfDevCommunityServiceModel
    {
    }

    public class AcademicPublicationModel
    {
    }

    public class AcademicResearchProfileModel
    {
    }

    public class AcademicScientificActivityModel
    {
    }

    public class AcademicSponserModel
    {
    }

    public class AcademicStructInstCapBuildExpansionModel
    {
    }
}
