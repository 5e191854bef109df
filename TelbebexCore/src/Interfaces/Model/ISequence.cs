/*
 * A numbering sequence with a type, the last number issued, format and zero-padding settings, an
 * optional location and a status. ISequencesDatabaseServiceBase finds a sequence by prefix and
 * type, or by type when it is active.
 */
namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// Sequences entity class.
  /// </summary>
  /// <codegen path="Sequence.ttinclude" ignorewarnings="8655"/>
  public interface ISequence
  {
  int SequenceId
    {
      get;
      set;
    }
  
  
    int SequenceType
    {
      get;
      set;
    }
  
  
    int NumericLength
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Held as a long, so the counter is not limited to the int range.
    /// </summary>
    long LastNumber
    {
      get;
      set;
    }
  
  
    string Format
    {
      get;
      set;
    }
  
    bool IsActive
    {
      get;
      set;
    }
  
  
    bool IsReadOnly
    {
      get;
      set;
    }
  
  
    bool FillWithZeros
    {
      get;
      set;
    }
  
  
    System.Nullable<int> LocationId
    {
      get;
      set;
    }
  
    IStatus Status
    {
      get;
      set;
    }
  
  
    int StatusId
    {
      get;
      set;
    }
  }
}
