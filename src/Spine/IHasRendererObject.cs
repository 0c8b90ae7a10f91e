/*
 * Exposes one read-only RendererObject typed as object, so callers must cast it to use it.
 */
namespace Spine {
    public interface IHasRendererObject {
        object RendererObject { get; }
    }
}
