namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// Status entity class.
  /// </summary>
  /// <codegen path="Status.ttinclude" ignorewarnings="8655"/>
  public interface IStatus
  {
  int StatusId
    {
      get;
      set;
    }
  
  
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
