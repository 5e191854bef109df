namespace Telbebex.Core.Helpers.Behaviours
{
    /// <summary>
    /// This is not System.ICloneable. Clone is expected to register the copy in an object graph.
    /// </summary>
    public interface ICloneable
    {
        /// <summary>
        /// check if the object a have a copy object in a graph
        /// </summary>
        bool IsContextObjectHasACopyInTheGraph { get; }

        /// <summary>
        /// create a copy object and store in in a graph
        /// </summary>
        /// <returns></returns>
        object Clone();
    }
}
