// Stand-in: the namespaces that the game's files only import (third-party plug-ins and the
// vendor SDK). They hold nothing; this file is compiled into src/Game.csproj as a linked item,
// as an empty namespace exists only in the compilation that declares it.
namespace Spine.Unity { }
namespace DragonU3DSDK { }
namespace DragonU3DSDK.Asset { }
namespace SimpleJSON { }
namespace spt.scr { }
namespace ChiperCostsCode { }
namespace GameConfigs { }
namespace FenvoVan.Config.Bake { }
namespace UnityEngine.UI.Extensions { }
namespace UnityEngine.Serialization { }
namespace UnityEngine.Analytics { }
