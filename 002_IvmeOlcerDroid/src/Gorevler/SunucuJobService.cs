using Android.App;
using Android.App.Job;

namespace IvmeOlcer.Droid.Gorevler
{
    /// <summary>
    /// The job MainActivity schedules every 15 minutes: the same transfer as SunucuyaAktarGorevi.
    /// </summary>
    [Service(Permission = "android.permission.BIND_JOB_SERVICE")]
    public class SunucuJobService : JobService
    {
        public override bool OnStartJob(JobParameters @params)
        {
            SunucuyaAktarGorevi.Aktar().ContinueWith(t => JobFinished(@params, false));
            return true;
        }

        public override bool OnStopJob(JobParameters @params)
        {
            return true;
        }
    }
}
