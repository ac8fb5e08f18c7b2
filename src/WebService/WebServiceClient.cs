/*
 * Defines the JSON shapes used with the tracking web service: a runner-death record, and a play
 * attempt that holds a list of timed events. A static client has two methods that take these types
 * with optional callbacks, and JsonName attributes give the wire field names.
 */
using System;
using System.Collections.Generic;

namespace WebService
{	    
	public class TrackRunnerDeathResult
	{
	    [JSON.JsonName("id")] public int Id;
        [JSON.JsonName("area_id")] public string AreaId;
        [JSON.JsonName("hazard_id")] public string HazardId;
        [JSON.JsonName("segment_id")] public int SegmentId;
        [JSON.JsonName("pos_x")] public float PosX;
	    [JSON.JsonName("pos_z")] public float PosZ;
        [JSON.JsonName("total_deaths")] public int TotalDeath;
        [JSON.JsonName("app_version")] public string AppVersion;
        /// <summary>
        /// Platform is typed as Unity's RuntimePlatform enum here, while TrackingAttempt sends its
        /// platform as a string.
        /// </summary>
        [JSON.JsonName("platform")] public UnityEngine.RuntimePlatform Platform;

        public override string ToString()
        {
            return string.Format("Id: {0}, AreaId: {1}, HazardId: {2}, SegId: {3}, PosX: {4}, PosZ:{5}, TotalDeath: {6}, AppVersion: {7}, Platform: {8}", this.Id, this.AreaId, this.HazardId, this.SegmentId, this.PosX, this.PosZ, this.TotalDeath, this.AppVersion, this.Platform);
        }
	}
	
	public static class WebServiceClient
	{
		public static void LoadRunnerDeath(string hazardId, string appVersion, Action<TrackRunnerDeathResult[]> callback = null)
		{
		}
        public static void SaveAttempt(TrackingAttempt attempt, Action<Web.ResponseCode> callback = null)
        {
        }
	}
    [System.Serializable]
    public class TrackingAttempt
    {
        [JSON.JsonName("device_id")]
        public string DeviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        [JSON.JsonName("platform")]
        public string Platform = UnityEngine.Application.platform.ToString();
        [JSON.JsonName("area_id")]
        public string AreaId;
        [JSON.JsonName("mission_id")]
        public string MissionId;
        [JSON.JsonName("time_total")]
        public float TotalTime;
        [JSON.JsonName("version")]
        public string Version;
        [JSON.JsonName("events")]
        public IList<TrackingEvent> Events;
    }
    [System.Serializable]
    public class TrackingEvent
    {
        [JSON.JsonName("type")]
        public TrackingEventType Type;
        [JSON.JsonName("segment_id")]
        public string SegmentId;
        [JSON.JsonName("hazard_id")]
        public string HazardId;
        /// <summary>
        /// Positions here are ints, unlike the float pos_x and pos_z of TrackRunnerDeathResult.
        /// </summary>
        [JSON.JsonName("pos_x")]
        public int PositionX;
        [JSON.JsonName("pos_z")]
        public int PositionZ;
        [JSON.JsonName("time")]
        public float Time;

        /// <summary>
        /// Values are fixed explicitly from 1, so reordering the members keeps each type's number.
        /// </summary>
        public enum TrackingEventType : int
        {
            Victory = 1,
            Revive = 2,
            GiveUp = 3,
            OutOfTime = 4,
            Death = 5,
            Quit = 6
        }
    }
}
