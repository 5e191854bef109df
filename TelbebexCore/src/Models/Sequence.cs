/*
 * Data for a numbering sequence: a format, last number, numeric length, zero-fill and active
 * flags, an optional location and a status entity. The interface Status property reads and writes
 * EntityStatus, and a status of another type is stored as null.
 */
namespace Telbebex.Core.Models
{
    using IModel = Telbebex.Core.Interfaces.Model;

    public class Sequence : IModel.ISequence
    {
        public int SequenceId { get; set; }
        public int SequenceType { get; set; }
        public string Format { get; set; }
        public long LastNumber { get; set; }
        public int NumericLength { get; set; }
        public bool IsActive { get; set; }
        public bool IsReadOnly { get; set; }
        public bool FillWithZeros { get; set; }
        public int? LocationId { get; set; }
        public int StatusId { get; set; }
        public virtual Model.Status EntityStatus { get; set; }

        public IModel.IStatus Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Model.Status; }
        }
    }
}
