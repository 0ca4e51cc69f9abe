namespace Domain.Appraisal
{
    /// <summary>
    /// The appraisal changes of one request, written together.
    /// </summary>
    public interface IAppraisalUoW
    {
        /// <summary>Writes every pending change; returns the number of rows written.</summary>
        int Commit();
    }

    public class AppraisalUoW : IAppraisalUoW
    {
        private readonly AppraisalEntities _context;

        public AppraisalUoW(AppraisalEntities context)
        {
            _context = context;
        }

        public int Commit()
        {
            return _context.SaveChanges();
        }
    }
}
