namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// ActivityType entity class.
  /// </summary>
  /// <codegen path="ActivityType.ttinclude" ignorewarnings="8655"/>
  public interface IActivityType
  {
  int ActivityTypeId
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Identifier is kept apart from the key ActivityTypeId. ActivityTypeEnum lookups go through
    /// GetActivityType rather than through the database key.
    /// </summary>
    int Identifier
    {
      get;
      set;
    }
  
  
    string Name
    {
      get;
      set;
    }
  }
}
