// Stand-in for Discord's Game SDK (not the SDK, and no Discord client): it keeps the activity it is given
// and delivers the queued callbacks when RunCallbacks is called.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum CreateFlags
    {
        Default = 0
    }

    public enum Result
    {
        Ok = 0
    }

    public struct Activity
    {
        public string Details;
        public string State;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);
        internal readonly Queue<Action> callbacks = new Queue<Action>();
        public Activity Activity { get; private set; }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            Activity = activity;
            callbacks.Enqueue(() => callback(Result.Ok));
        }
    }

    public class Discord
    {
        readonly ActivityManager activityManager = new ActivityManager();

        public Discord(long clientId, ulong flags)
        {
        }

        public ActivityManager GetActivityManager()
        {
            return activityManager;
        }

        public void RunCallbacks()
        {
            while (activityManager.callbacks.Count > 0)
            {
                activityManager.callbacks.Dequeue()();
            }
        }
    }
}
