/*
 * Process-wide static state shared by the REST client and the view models. Host and JWT are read
 * on every API call, and Instance decides which instance the view models query. Regions maps
 * region names to hosts. Nothing here is synchronized or persisted.
 */
using System;
using System.Collections.Generic;
using BRINOREL.Models;
using BRINOREL.RestService.Responses;

namespace BRINOREL.Static
{
    public static class Session
    {

        public static string Username { get; set; }
        public static string JWT { get; set; }
        public static string Language { get; set; }
        public static string Host { get; set; }
        public static string RegionName { get; set; }

        public static Instance Instance { get; set; } 
        public static List<Instance> Instances { get; set; } 

        public static AvailableRecipientsResponse Recipients { get; set; }
        public static InboxMessagesResponse InboxMessages { get; set; }
        public static SentMessagesReponse OutboxMessages { get; set; }

        public static string NotificationToken { get; set; }
        public static string StoredNotificationToken { get; set; }

        public static string UniqueId { get; set; }

        public static DateTime FechaOnSleep { get; set; }
        public static DateTime FechaOnResume { get; set; }

        public static bool IsLoged { get; set; }

        /// <summary>
        /// Starts empty. PasswordPageViewModel reads it in its constructor, so it must be filled
        /// before that page is created.
        /// </summary>
        public static List<Region> Regions { get; set; } = new List<Region>();
    }
}
