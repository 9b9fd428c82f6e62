// PS.Social stand-in: an achievement of the in-memory social platform (plain stand-in).
using System;
using UnityEngine.SocialPlatforms;

namespace PS.Social
{
    public partial class SocialAchievement : IAchievement
    {
        public SocialAchievement(string id, bool completed, DateTime lastReportedDate)
        {
            this.id = id;
            percentCompleted = completed ? 100.0 : 0.0;
            this.lastReportedDate = lastReportedDate;
        }

        public string id { get; set; }

        public double percentCompleted { get; set; }

        public bool completed => percentCompleted >= 100.0;

        public bool hidden { get; set; }

        public DateTime lastReportedDate { get; set; }

        public void ReportProgress(Action<bool> callback)
        {
            if (completed)
            {
                SocialPlatformFactory.Instance.UnlockAchievement(id);
            }
            callback?.Invoke(true);
        }
    }
}
