/*
 * Adds an empty parameterless constructor to the partial bicycle view-model class.
 */
namespace HCM6thBicycleForm {
    public partial class HCM6thBicycleViewModel {

         public HCM6thBicycleViewModel() {

        }
    }
}
