// Stand-in for DNN Platform's scheduler (DotNetNuke.Services.Scheduling): the tasks the module
// schedules are recorded in App_Data/schedule.log (one line each) and listed from it; none is run.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DotNetNuke.Services.Scheduling
{
    public class ScheduleItem
    {
        public int ScheduleID { get; set; }
        public string FriendlyName { get; set; }
        public string TypeFullName { get; set; }
        public int TimeLapse { get; set; }
        public string TimeLapseMeasurement { get; set; }
        public int RetryTimeLapse { get; set; }
        public string RetryTimeLapseMeasurement { get; set; }
        public int RetainHistoryNum { get; set; }
        public bool Enabled { get; set; }
    }

    public class SchedulingProvider
    {
        static readonly SchedulingProvider instance = new SchedulingProvider();

        public static SchedulingProvider Instance()
        {
            return instance;
        }

        public List<ScheduleItem> GetSchedule()
        {
            lock (instance)
            {
                string path = AppData.MapPath("schedule.log");
                if (!File.Exists(path))
                    return new List<ScheduleItem>();
                return File.ReadAllLines(path).Select(line => line.Split('\t')).Select(f => new ScheduleItem
                {
                    ScheduleID = int.Parse(f[0]),
                    FriendlyName = f[1],
                    TypeFullName = f[2],
                    TimeLapse = int.Parse(f[3]),
                    TimeLapseMeasurement = f[4],
                    RetryTimeLapse = int.Parse(f[5]),
                    RetryTimeLapseMeasurement = f[6],
                    RetainHistoryNum = int.Parse(f[7]),
                    Enabled = bool.Parse(f[8])
                }).ToList();
            }
        }

        public int AddSchedule(ScheduleItem scheduleItem)
        {
            lock (instance)
            {
                // The new ScheduleID is the log's line count plus one, where DNN takes it from its
                // database. The item is only recorded and is never run.
                scheduleItem.ScheduleID = AppData.LineCount("schedule.log") + 1;
                AppData.AppendLine("schedule.log", scheduleItem.ScheduleID, scheduleItem.FriendlyName, scheduleItem.TypeFullName, scheduleItem.TimeLapse,
                    scheduleItem.TimeLapseMeasurement, scheduleItem.RetryTimeLapse, scheduleItem.RetryTimeLapseMeasurement, scheduleItem.RetainHistoryNum, scheduleItem.Enabled);
                return scheduleItem.ScheduleID;
            }
        }
    }
}
