using DotNetNuke.Services.Scheduling;

namespace EvriRen.Modules.LanraVexNews
{
    // the module's scheduled tasks in DNN's scheduler
    public static class SchedulerHelper
    {
        // the id of the scheduled task of that name, 0 when there is none
        public static int GetSchedulerId(string friendlyName)
        {
            foreach (ScheduleItem item in SchedulingProvider.Instance().GetSchedule())
            {
                if (item.FriendlyName == friendlyName)
                {
                    return item.ScheduleID;
                }
            }
            return 0;
        }

        // an enabled task that runs typeFullName every timeLapse minutes, retried after retryTimeLapse minutes when it fails
        public static ScheduleItem CreateScheduleItem(string friendlyName, string typeFullName, int timeLapse, int retryTimeLapse)
        {
            var item = new ScheduleItem();
            item.FriendlyName = friendlyName;
            item.TypeFullName = typeFullName;
            item.TimeLapse = timeLapse;
            item.TimeLapseMeasurement = "m";
            item.RetryTimeLapse = retryTimeLapse;
            item.RetryTimeLapseMeasurement = "m";
            item.Enabled = true;
            return item;
        }
    }
}
