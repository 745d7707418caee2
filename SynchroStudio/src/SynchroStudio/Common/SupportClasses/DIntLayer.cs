/*
 * Wraps one integer Value in subclasses of DLayer and DTextStyle; it is set by the constructor and
 * can be changed afterwards.
 */
namespace SynchroStudio.Common.SupportClasses
{
   public class DIntLayer : DLayer
   {
      public DIntLayer(int value) {
         Value = value;
      }
      public int Value { get; set; }
   }
   public class DIntTextStyle : DTextStyle {
      public DIntTextStyle(int value) {
         Value = value;
      }
      public int Value { get; set; }
   }
}
