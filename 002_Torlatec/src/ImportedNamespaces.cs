// Namespaces that files import with `using` but that hold no types in this library.
// Declaring them (empty) lets those using directives resolve.

namespace Torlatec.AppEnum { }
namespace Torlatec.ClientTools.Controls { }
namespace Torlatec.ClientTools.Page { }
namespace Torlatec.ClientTools.ReportDesign { }
namespace Torlatec.Common.DBGenerator { }
namespace Torlatec.Common.XML { }
namespace Torlatec.Reports.Utilities { }
namespace Torlatec.ServiceClient { }
namespace Torlatec.ServiceProxy { }
namespace TorlatecClient.Models { }
namespace TorlatecClient.Utilities { }
namespace ZenmeTor.DocumentSystem { }
