// Placeholders for namespaces that the game's scripts import and use nothing from: one type each,
// with a name nothing else uses (UnityEngine.SceneManagement, UnityEngine.Playables, the Spine
// module namespace, DragonBones, and the GameHelper, UpdateHelper, Module and ECS frameworks).
namespace UnityEngine.SceneManagement
{
    internal class SceneManagementPlaceholder { }
}

namespace UnityEngine.Playables
{
    internal class PlayablesPlaceholder { }
}

namespace Spine.Unity.Modules
{
    internal class SpineModulesPlaceholder { }
}

namespace DragonBones
{
    internal class DragonBonesPlaceholder { }
}

namespace GameHelper
{
    internal class GameHelperPlaceholder { }
}

namespace UpdateHelper
{
    internal class UpdateHelperPlaceholder { }
}

namespace Module
{
    internal class ModulePlaceholder { }
}

namespace ECS
{
    internal class EcsPlaceholder { }
}
