using System.Runtime.CompilerServices;
using SimVehShapesUnit;

namespace SynchroStudio.Graphics
{
    // The shapes the vehicles and pedestrians are drawn with (used as
    // `gVehTypes.vehTypes[type].vehShape.Draw/DrawDynamic` in TVehicle,
    // `gVehTypes.pedShapes[frame].DrawPed/DrawPedDynamic` in TLink). SynchroStudioCore's TVehicleTypes cannot hold SynchroStudio's
    // TVehicleShape (it draws into Scene/SimCanvas), so the shapes are kept here per vehicle type and per type table. A
    // shape is TVehicleShape's default outline (Clear), which its AddPoly stretches to the type's length and width; the
    // pedestrians have one shape per walking frame (0..5).
    public static class SimVehShapesOfTypes
    {
        public const int PED_FRAMES = 6;

        /// <summary>
        /// Keyed weakly on the type object. A shape is created on first use and is dropped together
        /// with its TVehTypeInfo, so this table never keeps an old type alive.
        /// </summary>
        private static readonly ConditionalWeakTable<TVehTypeInfo, TVehicleShape> sVehShapes = new ConditionalWeakTable<TVehTypeInfo, TVehicleShape>();
        private static readonly ConditionalWeakTable<TVehicleTypes, TVehicleShape[]> sPedShapes = new ConditionalWeakTable<TVehicleTypes, TVehicleShape[]>();

        extension(TVehTypeInfo info)
        {
            // GetValue runs the factory only while no shape is stored for this key. After that,
            // every call returns the same instance.
            public TVehicleShape vehShape => sVehShapes.GetValue(info, owner => new TVehicleShape(owner));
        }

        extension(TVehicleTypes types)
        {
            // One array per TVehicleTypes, holding PED_FRAMES (6) shapes indexed by walking frame
            // 0..5.
            public TVehicleShape[] pedShapes => sPedShapes.GetValue(types, owner =>
            {
                var shapes = new TVehicleShape[PED_FRAMES];
                for (int i = 0; i < PED_FRAMES; i++)
                {
                    shapes[i] = new TVehicleShape(owner);
                }
                return shapes;
            });
        }
    }
}
