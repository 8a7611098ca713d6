// Stand-in for DOTween (DG.Tweening) and Spine (Spine.Unity): the game only imports these namespaces.
// A namespace reaches another assembly only through a type in it, hence the internal placeholders.
namespace DG.Tweening
{
	internal static class Placeholder
	{
	}
}

namespace Spine.Unity
{
	internal static class Placeholder
	{
	}
}
