namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The state of an operation; Identifier holds an OperationStateType value.
    /// </summary>
    public interface IOperationState
    {
        int Identifier { get; set; }

        int EnumOperationStateId { get; set; }

        string Description { get; set; }
    }
}
