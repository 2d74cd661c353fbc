/*
 * Provides localized display labels for user documents and a comparer that orders attachment
 * records newest first. Each UserDocsClientText property calls Localization.lookup on every read,
 * so the text follows whatever language is active at that moment. Several property names differ
 * from the key they look up: KeyStr reads Key, KeyName reads Name, UserDocument reads UserDocFile,
 * DocumentType reads UserDocumentType and UserLoginId reads LoginId.
 */
using Torlatec.DataModel;
using Torlatec.Common;
using System;
using System.Collections.Generic;

namespace Torlatec.ClientTools.DataModel
{
  public class UserDocsClientText
  {
    public static string KeyStr { get { return Torlatec.ClientTools.Localization.lookup("Key"); } }
    public static string KeyName { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
    public static string TableId { get { return Torlatec.ClientTools.Localization.lookup("TableId"); } }
    public static string UserName { get { return Torlatec.ClientTools.Localization.lookup("UserName"); } }
    public static string CreateDate { get { return Torlatec.ClientTools.Localization.lookup("CreateDate"); } }
    public static string UserDocument { get { return Torlatec.ClientTools.Localization.lookup("UserDocFile"); } }
    public static string Text { get { return Torlatec.ClientTools.Localization.lookup("Text"); } }
    public static string DocumentType { get { return Torlatec.ClientTools.Localization.lookup("UserDocumentType"); } }
    public static string Invoice { get { return Torlatec.ClientTools.Localization.lookup("Invoice"); } }
    public static string Offer { get { return Torlatec.ClientTools.Localization.lookup("Offer"); } }
    public static string Confirmation { get { return Torlatec.ClientTools.Localization.lookup("Confirmation"); } }
    public static string PackNote { get { return Torlatec.ClientTools.Localization.lookup("Packnote"); } }
    public static string Requisition { get { return Torlatec.ClientTools.Localization.lookup("Requisition"); } }
    public static string UserLoginId { get { return Torlatec.ClientTools.Localization.lookup("LoginId"); } }
    public static string Url { get { return Torlatec.ClientTools.Localization.lookup("Url"); } }
    public static string Attachment { get { return Torlatec.ClientTools.Localization.lookup("Attachment"); } }
    public static string SaveOnInvoice { get { return Torlatec.ClientTools.Localization.lookup("SaveOnInvoice"); } }
    public static string UserId { get { return Torlatec.ClientTools.Localization.lookup("UserId"); } }
    public static string Table { get { return Torlatec.ClientTools.Localization.lookup("Table"); } }

  }

  public class SortUserDocs : System.Collections.IComparer
  {
    /// <summary>
    /// Compares y against x, which reverses the usual order, so sorting with this comparer puts the
    /// latest _Created first. Both arguments must be TableAddOnData, or the casts throw.
    /// </summary>
    public int Compare(object x, object y)
    {
      return DateTime.Compare(((TableAddOnData)y)._Created, ((TableAddOnData)x)._Created);
    }
  }
}
