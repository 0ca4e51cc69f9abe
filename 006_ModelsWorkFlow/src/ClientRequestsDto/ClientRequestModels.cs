namespace Models.WorkFlow.ClientRequestsDto
{
    // Request details that a client master request only carries as navigations.
    public class ClientTransferRequestModel
    {
    }

    public class ClientTaskForceRequestModel
    {
    }
}
