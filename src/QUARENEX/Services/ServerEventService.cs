/*
 * Picks the active server event from EventService and answers time questions using server time.
 * GetActiveEventInfo stores the chosen event in ActiveEventInfo, which CanPlayEvent and
 * GetEventRemainTime read; until an event has been chosen, they return false and 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.EventService;

namespace QUARENEX.Services
{
    public class ServerEventService
    {

        public ServerEventInfo ActiveEventInfo;

        private UserService _UserService;
        public UserService UserService { get { if (_UserService == null) { _UserService = SC.Resolve<UserService>(); } return _UserService; } }


        public void Init()
        {
            EventService.Instance.Init("quarenex", null);
        }



        public void GetActiveEventInfo(Action<List<ServerEventInfo>> callback, bool forceUpdate = false)
        {
            EventService.Instance.GetActiveEventInfo(new Action<List<ServerEventInfo>>((eventInfoList) =>
            {
                if (eventInfoList != null && eventInfoList.Count > 0)
                {
                    // An event for the exact app version wins, and one with an empty version is
                    // the fallback. If neither matches, the previous ActiveEventInfo stays in
                    // place.
                    ServerEventInfo eventInfo = eventInfoList.FirstOrDefault(x => x.AvailVersion == ProjectApplicationDetails.CurrentDetails.ApplicationVersion);
                    if (eventInfo == null)
                    {
                        eventInfo = eventInfoList.FirstOrDefault(x => x.AvailVersion == string.Empty);
                    }
                    if (eventInfo != null)
                    {
                        ActiveEventInfo = eventInfo;
                    }
                }
                // The callback receives the whole list, which may be null or empty, not the chosen
                // event.
                callback(eventInfoList);
            }), forceUpdate);
        }

        public long GetCurrentServerTime()
        {
            return EventService.Instance.GetNowServerTime();
        }

        public bool CanPlayEvent()
        {
            if (ActiveEventInfo != null)
            {
                long now = EventService.Instance.GetNowServerTime();
                // Both bounds are inclusive, so play is allowed from StartBuyTime through EndTime.
                if (now >= ActiveEventInfo.StartBuyTime && now <= ActiveEventInfo.EndTime)
                    return true;
            }
            return false;
        }

        public long GetEventRemainTime()
        {
            if (ActiveEventInfo != null)
            {
                long now = EventService.Instance.GetNowServerTime();
                // Example: with EndTime 1000 and now 940 this returns 60; once now passes EndTime
                // it returns 0.
                if (now <= ActiveEventInfo.EndTime)
                    return (ActiveEventInfo.EndTime - now);
            }
            return 0;
        }
    }
}
