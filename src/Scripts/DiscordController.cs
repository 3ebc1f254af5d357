/*
 * Uses the Discord Game SDK to show a presence status of "Playing Singleplayer" while the game
 * runs. The client is created once in Start, and Update pumps it every frame.
 */
using UnityEngine;
using Discord;

public class DiscordController : MonoBehaviour
{
    public Discord.Discord discord;

    void Start()
    {
        long applicationId = 0; // Discord application id
        discord = new Discord.Discord(applicationId, (ulong)CreateFlags.Default);

        var activityManager = discord.GetActivityManager();
        var activity = new Discord.Activity
        {
            Details = "",
            State = "Playing Singleplayer"
        };

        activityManager.UpdateActivity(activity, res =>
        {
            if (res == Result.Ok)
            {
                Debug.Log("Discord status set!");
            }
            else
            {
                Debug.LogError("Discord status failed");
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        // RunCallbacks must be called regularly for SDK results, including the UpdateActivity
        // callback in Start, to be delivered.
        discord.RunCallbacks();
    }
}
