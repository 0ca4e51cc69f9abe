namespace DALTATOArchitectureBase.Application.Services
{
    /// <summary>
    /// Marks an application service, the entry point a caller uses for one kind of data.
    /// </summary>
    public interface IApplicationService
    {
    }
}

namespace SSTArchitectureBase.Application.Services
{
    /// <summary>
    /// The same marker under the framework's older namespace.
    /// </summary>
    public interface IApplicationService
    {
    }
}
