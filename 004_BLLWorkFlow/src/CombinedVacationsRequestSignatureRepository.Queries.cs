/*
 * Reads vacation requests and their signature rows through _dbContext, maps the entities to
 * workflow models with the static AutoMapper mapper, and deletes the signatures that belong to a
 * unit number. Most lookups key on a request's UnitNumber, which several requests can share, so
 * single-value lookups take the first match. The delete path saves at once and keeps the affected
 * row count in OperationResult.
 */
using BLL.Base;
using DAL.WorkFlow;
using Models.WorkFlow;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
namespace BLL.WorkFlow
{

    public partial class CombinedVacationsRequestSignatureRepository : BaseRepository, IWorkFlowSignatureRepository
    {

        /// <summary>
        /// get request
        /// </summary>
        public CombinedVacationsRequestModel GetVacationRequestById(long requestId)
        {
            // SingleOrDefault throws if more than one request has this id, and hands null to the
            // mapper when none does.
            var dataItem = _dbContext.WF_VacationRequest.SingleOrDefault(p => p.VacationRequestId == requestId);
            return AutoMapper.Mapper.Map<WF_VacationRequest, CombinedVacationsRequestModel>(dataItem);
        }

        public long GetVacationRequestiDbyUnitNo(double unitNo)
        {
            // Returns 0 when no request has this unit number; with several matches and no
            // ordering, the database picks which id comes first.
            var vacationRequestsID = _dbContext.WF_VacationRequest.Where(p => p.UnitNumber == unitNo).Select(s => s.VacationRequestId).FirstOrDefault();
            return vacationRequestsID;
        }


        /// <summary>
        /// get all
        /// </summary>
        public List<CombinedVacationsRequestSignatureModel> GetAll(double unitNumber)
        {
            var data = _dbContext.WF_VacationRequestSignature.Where(p => p.WF_VacationRequest.UnitNumber == unitNumber).ToList();
            return AutoMapper.Mapper.Map<List<WF_VacationRequestSignature>, List<CombinedVacationsRequestSignatureModel>>(data);
        }

        public List<CombinedVacationsRequestSignatureModel> GetAllByListUnitNumber(List<double> listUnitNumber)
        {
            // The in-memory list becomes an SQL IN over the listed unit numbers.
            var data = _dbContext.WF_VacationRequestSignature.Where(p => listUnitNumber.Contains(p.WF_VacationRequest.UnitNumber)).ToList();
            return AutoMapper.Mapper.Map<List<WF_VacationRequestSignature>, List<CombinedVacationsRequestSignatureModel>>(data);
        }

        public CombinedVacationsRequestSignatureModel GetById(int vacationRequestSignatureId)
        {
            var data = _dbContext.WF_VacationRequestSignature.FirstOrDefault(p => p.VacationRequestSignatureId == vacationRequestSignatureId);
            return AutoMapper.Mapper.Map<WF_VacationRequestSignature, CombinedVacationsRequestSignatureModel>(data);
        }

        public long GetSignatureIdForNotificationFirstSign(long requestId)
        {
            // requestId is matched against UnitNumber; for example, unit 7 with requests 10 and 11
            // yields the first step-1 signature of either request, or 0 if there is none.
            var vacationRequestsIDZ = _dbContext.WF_VacationRequest.Where(p => p.UnitNumber == requestId).Select(s => s.VacationRequestId).ToList();
            return _dbContext.WF_VacationRequestSignature.
                Where(p => vacationRequestsIDZ.Contains(p.VacationRequestId) && p.StepNumber == 1).Select(p => p.VacationRequestSignatureId).FirstOrDefault();
        }

        public int GetUserCodeForFirstSign(long requestId)
        {
            // Same unit-number lookup as above, but it returns the step-1 signer's UserId, or 0 if
            // there is no match.
            var vacationRequestsIDZ = _dbContext.WF_VacationRequest.Where(p => p.UnitNumber == requestId).Select(s => s.VacationRequestId).ToList();
            return _dbContext.WF_VacationRequestSignature.
                Where(p => vacationRequestsIDZ.Contains(p.VacationRequestId) && p.StepNumber == 1).Select(p => p.UserId).FirstOrDefault();
        }

        public void RemoveRange(double id)
        {
            // Include loads each request's signatures so they can be removed; the requests
            // themselves are kept.
            var vacationRequests = _dbContext.WF_VacationRequest
            .Include(p => p.WF_VacationRequestSignature).Where(p => p.UnitNumber == id).ToList();
            foreach (var vacationRequestSignature in vacationRequests)
            {
                _dbContext.WF_VacationRequestSignature.RemoveRange(vacationRequestSignature
                    .WF_VacationRequestSignature);
            }

            // Holds the number of deleted rows, which is 0 when the unit has no signatures.
            OperationResult = _dbContext.SaveChanges();
        }
    }

}
