namespace Spine {
    /// <summary>The interface for all constraints.</summary>
    public interface IConstraint : IUpdatable {
        /// <summary>
        /// Ranks this constraint among the others when updates are run; Update comes from
        /// IUpdatable.
        /// </summary>
        int Order { get; }
    }
}
