/*
 * Holds a small order record and a lookup that turns dialog button names into localized strings.
 */
using System;

using Torlatec.DataModel;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using ZenmeTor.System;
using Android.Views;
using ZenmeTor.DebtorCreditor;
using Torlatec.Common.Utility;
using ZenmeTor.Service;
using Torlatec.ClientTools.Util;
using Android.OS;

namespace Stregkodescanner
{
	/// <summary>
	/// Derives from Java.Lang.Object so instances can be passed where Android expects a Java
	/// object.
	/// </summary>
	public class OrderItem : Java.Lang.Object
	{
		public int Number;
		public string NumberType;
		public string DebtorName;
	}

	[Android.App.Application]
	public class Localization
	{
		public Localization()
		{
		}

		/// <summary>
		/// Maps NONE, OK, CANCEL, ABORT, RETRY, IGNORE, YES and NO to app string resources through
		/// the application context. Any other name, including a different casing or null, returns
		/// an empty string.
		/// </summary>
		public static string GetString(string namestring)
		{
			var context = Android.App.Application.Context;
			switch(namestring)
			{
				case "NONE":
					return context.Resources.GetString(Resource.String.NONE);
				case "OK":
					return context.Resources.GetString(Resource.String.OK);
				case "CANCEL":
					return context.Resources.GetString(Resource.String.CANCEL);
				case "ABORT":
					return context.Resources.GetString(Resource.String.ABORT);
				case "RETRY":
					return context.Resources.GetString(Resource.String.RETRY);
				case "IGNORE":
					return context.Resources.GetString(Resource.String.IGNORE);
				case "YES":
					return context.Resources.GetString(Resource.String.YES);
				case "NO":
					return context.Resources.GetString(Resource.String.NO);
				default:
					return string.Empty;

			}
		}
	}
}
