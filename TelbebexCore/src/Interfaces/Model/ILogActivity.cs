/*
 * One logged user action. It copies the user's code, name and role as text, and links the activity
 * type and module type both by reference and by key. ILogActivityService stores these entries and
 * resolves both types from enum values.
 */
namespace Telbebex.Core.Interfaces.Model
{
  using System;

  /// <summary>
  /// LogActivity entity class.
  /// </summary>
  /// <codegen path="LogActivity.ttinclude" ignorewarnings="8655"/>
  public interface ILogActivity
  {
  int LogActivityId
    {
      get;
      set;
    }
  
  
    string UserCode
    {
      get;
      set;
    }
  
  
    string UserName
    {
      get;
      set;
    }
  
  
    string UserRole
    {
      get;
      set;
    }
  
  
    IActivityType ActivityType
    {
      set;
      get;
    }
  
  
    int ActivityTypeId
    {
      get;
      set;
    }
  
  
    IModuleType ModuleType
    {
      set;
      get;
    }
  
  
    int ModuleTypeId
    {
      get;
      set;
    }
  
  
    string Value
    {
      get;
      set;
    }
  
  
    DateTime Date
    {
      get;
      set;
    }
  
  
    /// <summary>
    /// Nullable, like PrimaryId, so an entry may refer to no object.
    /// </summary>
    System.Nullable<int> MainObjectId
    {
      get;
      set;
    }
  
  
    System.Nullable<int> PrimaryId
    {
      get;
      set;
    }
  }
}
