using System;

namespace BLL.WorkFlow
{
    /// <summary>
    /// A request type's signature repository: how many of its requests wait for a user's
    /// signature, here and in the client's other branches.
    /// </summary>
    public interface IWorkFlowSignatureRepository : IDisposable
    {
        int GetCountByUser(int userId, int requestType = 0);

        int GetCountByUser(int userId, string clientCode, int currentBranchId, string appConnectionString);
    }
}
