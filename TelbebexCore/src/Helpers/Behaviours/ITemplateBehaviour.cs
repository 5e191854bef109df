namespace Telbebex.Core.Helpers.Behaviours
{
    /// <summary>
    /// Interface that describe methods that can run in different method of operation.
    /// </summary>
    public interface ITemplateBehaviour
    {
        /// <summary>
        /// Run iteration before operation methods
        /// </summary>
        void RunTemplateBefore();

        /// <summary>
        /// Run iteration after operation methods
        /// </summary>
        void RunTemplateAfter();
    }
}
