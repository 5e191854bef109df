namespace Telbebex.Hotel.Core.ViewModels.Helpers
{
    /// <summary>
    /// A lock type of a door-lock card encoder's SDK; Value is the number the SDK takes.
    /// </summary>
    public class DoorSdkLockTypeHelper
    {
        public DoorSdkLockTypeHelper(int value)
        {
            this.Value = value;
        }

        public int Value { get; private set; }
    }
}
