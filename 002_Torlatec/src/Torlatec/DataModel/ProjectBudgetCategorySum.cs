/*
 * Reuses everything from ProjectBudgetSum and only reports ProjectBudgetCategorySum as its own
 * base entity type.
 */
using Torlatec.DataModel;
using System.ComponentModel.Design;
using Torlatec.Common;

namespace Torlatec.DataModel
{
    public class ProjectBudgetCategorySum : ProjectBudgetSum, TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        public System.Type BaseEntityType()
        { return typeof(ProjectBudgetCategorySum); }
    }
}
