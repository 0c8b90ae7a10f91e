using System;

namespace Spine {
    /// <summary>
    /// An enum specifying how to mix a <see cref="AttachmentTimeline"/> attachment key in with the current
    /// pose when alpha &lt; 1.
    /// </summary>
    public enum MixPose {
        Setup,
        Current,
        CurrentLayered,
    }

    public enum MixDirection {
        In,
        Out
    }

    /// <summary>
    /// With Flags, members combine bitwise. OnlyTranslation 7 contains the NoRotationOrReflection 1
    /// and NoScale 2 bits, so HasFlag(NoScale) is true for it.
    /// </summary>
    [Flags]
    public enum TransformMode : int {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }

    public enum PositionMode {
        Fixed,
        Percent
    }

    public enum SpacingMode {
        Length,
        Fixed,
        Percent
    }

    public enum RotateMode {
        Tangent,
        Chain,
        ChainScale
    }

    public enum BlendMode {
        Normal,
        Additive,
        Multiply,
        Screen
    }

    public enum TextureWrap {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }
}
