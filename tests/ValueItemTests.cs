/*
 * Tests the node handlers for heights and lateral slopes. It covers interpolated inserts, slope
 * values derived from neighbouring nodes, key changes and removals that relink the nodes, keys
 * matched within a tolerance, offsets and copies, and MAT-file export and import.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class ValueItemTests
    {
        /// <summary>
        /// Takes pairs of S and H values; an odd count of arguments would read past the end of the
        /// array.
        /// </summary>
        private static HeightHandler Heights(params double[] sAndH)
        {
            var handler = new HeightHandler();
            for (int i = 0; i < sAndH.Length; i += 2)
                handler.Insert(sAndH[i], new Height { H = sAndH[i + 1] });
            return handler;
        }

        [Fact]
        public void HeightsInterpolateAndGiveSlopes()
        {
            var road = new Road();
            road.Heights.Insert(60, new Height { H = 10 });

            // The default node at 0 has H 0 and the new one at 60 has H 10, so the node inserted
            // at 30 gets H 5. The gradient from 0 is 5/30*100 = 16.667 percent, and the angle at
            // 30 is atan(10/60) in degrees.
            Assert.True(road.InsertHeightNode(30));
            Assert.Equal(5, road.Heights[30].H, 6);
            Assert.Equal(16.667, road.Heights[0].SlopeGradient, 3);
            Assert.Equal(Math.Atan(10 / 60.0) * 180 / Math.PI, road.Heights[30].SlopeAngle, 6);
        }

        [Fact]
        public void LateralSlopeAngleAndGradientAgree()
        {
            var road = new Road();
            road.LateralSlopes.Insert(10, new LateralSlope { Angle = 10 });
            road.LateralSlopes[0].Gradient = 10;

            // An angle of 10 degrees gives a gradient of tan(10°)*100 ≈ 17.633, and a gradient of
            // 10 gives atan(0.1) ≈ 5.711 degrees. The linear insert at 5 averages the angles, not
            // the gradients, giving ≈ 7.856 degrees.
            Assert.Equal(Math.Tan(10 * Math.PI / 180) * 100, road.LateralSlopes[10].Gradient, 6);
            Assert.Equal(Math.Atan(0.1) * 180 / Math.PI, road.LateralSlopes[0].Angle, 6);
            Assert.True(road.LateralSlopes.InsertValueItem(5, InterpolationTypes.Linear));
            Assert.Equal((Math.Atan(0.1) * 180 / Math.PI + 10) / 2, road.LateralSlopes[5].Angle, 6);
        }

        [Fact]
        public void HeightLinksFollowMoveAndRemove()
        {
            var heights = Heights(0, 0, 25, 5, 60, 10);
            // Moving the node from 25 to 70 leaves the order 0, 60, 70, so node 0 now links to 60:
            // 10/60*100 = 16.667. After 70 is removed, 60 is last, with no Next and a gradient of
            // 0.
            heights.ChangeKey(25, 70);
            Assert.Equal(16.667, heights[0].SlopeGradient, 3);

            heights.Remove(70);
            Assert.Null(heights[60].Next);
            Assert.Equal(0, heights[60].SlopeGradient);
        }

        [Fact]
        public void TolerantKeysRemoveTheFoundItem()
        {
            var heights = Heights(0, 0, 25, 5, 60, 10);
            // A key that is off by 4e-9 must still find the node at 25, and the node found is the
            // one moved or removed.
            Assert.True(heights.ChangeKey(25 + 4e-9, 70));
            Assert.Equal(new[] { 0.0, 60, 70 }, heights.GetAllItems().Select(h => h.S));

            Assert.NotNull(heights.Remove(70 + 4e-9));
            Assert.Equal(new[] { 0.0, 60 }, heights.GetAllItems().Select(h => h.S));
        }

        [Fact]
        public void LateralSlopeGradientFollowsTheAngle()
        {
            var slopes = new LateralSlopeHandler();
            slopes.Insert(0, new LateralSlope());
            slopes.Insert(10, new LateralSlope { Angle = 10 });
            double gradient5 = Math.Tan(5 * Math.PI / 180) * 100;

            // Halfway between 0 and 10 degrees, the angle is 5 and the gradient is tan(5°)*100 ≈
            // 8.749. After ApplyOffset(5), the node at 0 holds that value, and CopyFrom keeps the
            // gradient in line with the angle.
            Assert.Equal(gradient5, slopes.GenerateValueItem(5, InterpolationTypes.Linear).Gradient, 6);
            slopes.ApplyOffset(5);
            Assert.Equal(gradient5, slopes[0].Gradient, 6);
            var copy = new LateralSlope();
            copy.CopyFrom(slopes[0]);
            Assert.Equal(gradient5, copy.Gradient, 6);
        }

        [Fact]
        public void MATImportTakesOneNodeAndDetachesDiscardedNodes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var one = Heights(0, 3);
                one[0].TransitionLength = 7;
                one.HeightInterpolation = InterpolationTypes.Smooth;
                Assert.True(one.ExportMATFile(Path.Combine(folder, "one.mat")));
                var target = Heights(0, 0, 25, 5);
                Assert.True(target.ImportMATFile(Path.Combine(folder, "one.mat")));
                Assert.Equal(7, Assert.Single(target.GetAllItems()).TransitionLength);

                Assert.True(Heights(0, 0, 25, 4).ExportMATFile(Path.Combine(folder, "two.mat")));
                target = Heights(0, 0, 25, 5);
                Height discarded = target[25];
                // Importing the two-node file replaces the target's nodes. The old node at 25 is
                // cut loose, so moving it to 40 leaves the target's keys at 0 and 25.
                Assert.True(target.ImportMATFile(Path.Combine(folder, "two.mat")));
                discarded.S = 40;
                Assert.Equal(new[] { 0.0, 25 }, target.GetAllItems().Select(h => h.S));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
