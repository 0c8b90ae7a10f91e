namespace Spine {
    /// <summary>
    /// The interface that all objects with an update method should implement.
    /// </summary>
    public interface IUpdatable {
        /// <summary>
        /// Takes no time delta, so any timing must come from the implementer's own state.
        /// </summary>
        void Update ();
    }
}
