/*
 * Service enums for the API target environment and HTTP protocol, plus a NotificationHandler
 * delegate taking a UserNotificationType.
 */
using ZenmeTor.DebtorCreditor;
using ZenmeTor.DocumentSystem;
using ZenmeTor.GeneralLedger;
using ZenmeTor.Inventory;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.User;
using System.ServiceModel;

#nullable enable

namespace ZenmeTor.Service {
    /// <summary>
    /// Explicit values 0 to 4; Demo is 0, so it is the default.
    /// </summary>
    public enum APITarget {
        Demo = 0,
        Testing = 1,
        Live = 2,
        Development = 3,
        Internal = 4,
    }

    /// <summary>
    /// http is 0, so an unset protocol means plain http.
    /// </summary>
    public enum HttpProtocol {
        http = 0,
        https = 1,
    }

    public delegate void NotificationHandler(UserNotificationType Notification);
}
