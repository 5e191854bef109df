using Telbebex.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Helpers
{
    /// <summary>
    /// What a FIAS key request or key delete is about: the stay, the room, the guest and the key
    /// coder to write the keys on.
    /// </summary>
    public class FiasKeyServiceOptions
    {
        public IOperation Operation { get; set; }

        public IRoom Room { get; set; }

        public ICustomer Customer { get; set; }

        /// <summary>
        /// The account whose MainObjectId is sent as the guest group; 1 is sent when it is null.
        /// </summary>
        public IOperationAccount GGAccount { get; set; }

        /// <summary>
        /// The workplace whose key coder writes the keys.
        /// </summary>
        public IWorkplace Workplace { get; set; }

        public string ProgramingDeviceKeyCoderCode { get; set; }

        public FIASKeyTypeEnum KeyType { get; set; }

        public int KeysCount { get; set; }
    }
}
