/*
 * Edit states: create a new entry, edit one, or show the list.
 */
namespace SynTIADevelopmentFrm
{
  public enum TEditState { esNew, esEdit, esShowList };
}
