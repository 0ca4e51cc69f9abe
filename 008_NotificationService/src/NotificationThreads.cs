/*
 * Runs as a Windows service that, once started, periodically runs six appraisal and evaluation
 * jobs. OnStart reads the connection string, language, domain name, time zone and interval from
 * App.config, initializes AutoMapper, builds the two repositories and queues a first run on the
 * thread pool. After that, the one-shot timer triggers each later run. RunJobs works out the local
 * time in the configured zone, runs the jobs in a fixed order through Run, which logs each outcome
 * to the console, then re-arms the timer unless OnStop has set the stopped flag. OnStart, OnStop
 * and the worker threads share the timer, the flag, the time zone and the repositories.
 */
namespace NotificationService
{
    using System;
    using System.Configuration;
    using System.ServiceProcess;
    using System.Threading;

    using global::BLL.Base;
    using global::Models.Base;

    using NotificationService.Appraisal.BLL;

    /// <summary>
    /// The service: on start it reads its settings from App.config and runs the appraisal and
    /// evaluation jobs on a timer, one run per tick.
    /// </summary>
    public class NotificationThreads : ServiceBase
    {
        private System.Timers.Timer _timer;
        /// <summary>
        /// Volatile because OnStop writes the flag on the service control thread while RunJobs
        /// reads it on a thread-pool or timer thread.
        /// </summary>
        private volatile bool _stopped;
        private TimeZoneInfo _timeZoneInfo;
        private AppraisalRepositry _appraisalRepositry;
        private EvaluationRepositry _evaluationRepositry;

        public NotificationThreads()
        {
            ServiceName = "NotificationService";
        }

        protected override void OnStart(string[] args)
        {
            var settings = ConfigurationManager.AppSettings;
            var connectionString = CommonFunctions.GetConnectionStringByConfig();
            // With ignoreCase true, any casing of a Languages member name is accepted. A missing
            // or unknown Language value throws, and the exception leaves OnStart so the service
            // fails to start.
            var language = (Languages)Enum.Parse(typeof(Languages), settings["Language"], true);
            var domainName = settings["DomainName"];
            // Throws when TimeZoneId is missing or not a time zone known to the machine, which
            // again fails the start before any repository is built.
            _timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(settings["TimeZoneId"]);
            // The static mapper is configured once per process, here, before the first RunJobs is
            // queued.
            AutoMapper.Mapper.Initialize(global::BLL.Common.CommonAutoMapperConfig.Configure);
            _appraisalRepositry = new AppraisalRepositry(connectionString, language, _timeZoneInfo, domainName);
            _evaluationRepositry = new EvaluationRepositry(connectionString, language, _timeZoneInfo, domainName);

            // IntervalMinutes is parsed with the current culture; for example, "15" gives 900000
            // ms. AutoReset false makes the timer fire once per Start, and RunJobs restarts it
            // after each run.
            _timer = new System.Timers.Timer(TimeSpan.FromMinutes(double.Parse(settings["IntervalMinutes"])).TotalMilliseconds) { AutoReset = false };
            _timer.Elapsed += (sender, e) => RunJobs();
            Console.WriteLine("NotificationService started, running every {0} minutes", settings["IntervalMinutes"]);
            // Queued so the first run happens at once instead of after one interval, and off the
            // control thread so OnStart returns promptly. The timer isn't started here; the end of
            // this run starts it.
            ThreadPool.QueueUserWorkItem(state => RunJobs());
        }

        protected override void OnStop()
        {
            _stopped = true;
            // Stop cancels a pending tick. A run already in progress still finishes its jobs, then
            // sees _stopped and leaves the timer off.
            _timer.Stop();
        }

        /// <summary>
        /// Runs each periodic job once; a job's failure is logged and the others still run. The
        /// timer restarts only after the run, so runs never overlap.
        /// </summary>
        private void RunJobs()
        {
            // The wall-clock time in the configured zone. It is computed once per run and handed
            // to the three jobs that take a date, so they all see the same instant.
            var now = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, _timeZoneInfo);
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} running the notification jobs", now);
            // The jobs run one after another on this thread. Because Run catches and logs every
            // exception, a failing job never keeps the later ones from running.
            Run(nameof(AppraisalRepositry.SendNotificationToEmployeesBeforKPIPeriodStarted), () => _appraisalRepositry.SendNotificationToEmployeesBeforKPIPeriodStarted());
            Run(nameof(EvaluationRepositry.StartEvaluation), () => _evaluationRepositry.StartEvaluation(now));
            Run(nameof(EvaluationRepositry.SendNotifToMangerForPushElements), () => _evaluationRepositry.SendNotifToMangerForPushElements());
            Run(nameof(EvaluationRepositry.SendNotificationToEmployeesInEvaluation), () => _evaluationRepositry.SendNotificationToEmployeesInEvaluation());
            Run(nameof(EvaluationRepositry.ProcessAttendanceEvaluation), () => _evaluationRepositry.ProcessAttendanceEvaluation(now));
            Run(nameof(EvaluationRepositry.CalcStaffIncentiveEvaluation), () => _evaluationRepositry.CalcStaffIncentiveEvaluation(now));
            if (!_stopped)
                _timer.Start();
        }

        /// <summary>
        /// Adapts a void job to the Func&lt;bool&gt; overload by counting normal completion as
        /// success, so a thrown exception is the only way such a job can fail.
        /// </summary>
        private static void Run(string job, Action action)
        {
            Run(job, () =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Jobs that catch and log their own errors report them by returning false.
        /// </summary>
        private static void Run(string job, Func<bool> action)
        {
            try
            {
                // A false return is logged without details because the job is expected to have
                // written its own error. The job name fills {0} in both messages.
                Console.WriteLine(action() ? "{0} done" : "{0} failed (error above)", job);
            }
            catch (Exception ex)
            {
                // ToString writes the exception type, message and stack trace. Nothing is
                // rethrown, so RunJobs goes on to the next job.
                Console.WriteLine("{0} failed: {1}", job, ex);
            }
        }
    }
}
