using System;

namespace Spine {
    /// <summary>
    /// Interface for the loading of textures into <see cref="AtlasPage"/>.
    /// </summary>
    public interface TextureLoader {
        /// <summary>
        /// Called once per atlas page with the path the atlas names for that page.
        /// </summary>
        void Load (AtlasPage page, String path);

        /// <summary>
        /// With only System imported, Object here is System.Object, not UnityEngine.Object.
        /// </summary>
        void Unload (Object texture);
    }
}
