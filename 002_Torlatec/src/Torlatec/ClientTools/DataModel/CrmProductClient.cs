/*
 * Gives the product record a client-facing Name that attributes declare as its required key,
 * capped at 40 characters, with its display label looked up under Name in DCOrderGroupText.
 */
using Torlatec.DataModel;
using TorlatecClient.Models;
using Torlatec.Common.Utility;
using Torlatec.ClientTools.DataModel;

namespace Torlatec.ClientTools.DataModel
{
    [ClientTable(LabelKey = "Products")]
    public class CrmProductClient : CrmProduct
    {
        #region Properties

        [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "Name", ResourceType = typeof(Torlatec.ClientTools.DataModel.DCOrderGroupText))]
        [System.ComponentModel.DataAnnotations.KeyAttribute]
        [System.ComponentModel.DataAnnotations.RequiredAttribute]
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(40)]
        public string Name
        {
            get { return _Name; }
            set
            {
                // The setter enforces none of the declared rules, so null or longer text is stored
                // and the change is still announced.
                this._Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        #endregion
    }
}
