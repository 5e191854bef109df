namespace Telbebex.Core.Interfaces.Model
{
  /// <summary>
  /// ModuleType entity class.
  /// </summary>
  /// <codegen path="ModuleType.ttinclude" ignorewarnings="8655"/>
  public interface IModuleType
  {
  int ModuleTypeId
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
