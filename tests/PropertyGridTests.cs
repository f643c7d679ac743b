/*
 * Drives the property grid's editors, converters and descriptors without showing a grid. Edit
 * builds a GridService and asks the property's UITypeEditor for a value, while the Pick callback
 * acts as the user inside the drop-down control. The checks cover localized categories and names,
 * converter text, the values editors return, and that descriptor edits reach the road and its
 * maps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.ModelDesk.RoadGenerator.Data;
using torneTec.ModelDesk.RoadGenerator.Data.Properties;
using torneTec.ModelDesk.RoadGenerator.Data.XGrid;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class PropertyGridTests
    {
        /// <summary>What the grid hands an editor: context and editor service; the drop-down runs Pick on the control.</summary>
        private class GridService : IWindowsFormsEditorService, ITypeDescriptorContext
        {
            /// <summary>
            /// Receives the drop-down control and stands in for the user's click or selection
            /// there.
            /// </summary>
            public Action<Control> Pick;
            public object Instance { get; set; }
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public IContainer Container { get { return null; } }
            /// <summary>
            /// Hands itself out only as the editor service; any other service request gets null.
            /// </summary>
            public object GetService(Type ServiceType) { return ServiceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void DropDownControl(Control Control) { Pick(Control); }
            public void CloseDropDown() { }
            /// <summary>
            /// A modal dialog throws here, so an editor that opens one fails the check instead of
            /// blocking.
            /// </summary>
            public DialogResult ShowDialog(Form Dialog) { throw new InvalidOperationException(); }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
        }

        private static object Edit(object Instance, string Property, Action<Control> Pick)
        {
            // The same object serves as context and service provider and carries the instance and
            // its descriptor.
            var service = new GridService { Instance = Instance, PropertyDescriptor = TypeDescriptor.GetProperties(Instance)[Property], Pick = Pick };
            var editor = (UITypeEditor)service.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            // Returns the editor's result for the property's current value; a choice made in Pick
            // shows up in that result.
            return editor.EditValue(service, service, service.PropertyDescriptor.GetValue(Instance));
        }

        private static Control Find(Control Parent, string Name)
        {
            // Searches nested controls as well; Single fails unless exactly one control has that
            // name.
            return Parent.Controls.Find(Name, true).Single();
        }

        [Fact]
        public void MapPropertiesAreRegroupedAndLocalized()
        {
            var sine = TypeDescriptor.GetProperties(new HeightSineMap());
            var friction = TypeDescriptor.GetProperties(new FrictionMap());

            // Category, display name and description all come from the Resources strings.
            Assert.Equal(Resources.HeightSineMapCategory, sine["Name"].Category);
            Assert.Equal(Resources.HeightSineMapHeight, sine["Height"].DisplayName);
            Assert.Equal(Resources.HeightSineMapHeightDescription, sine["Height"].Description);
            Assert.Equal(Resources.CustomFrictionMapCategory, friction["TextureType"].Category);
            Assert.Equal(Resources.TableMapTextureType, friction["TextureType"].DisplayName);
        }

        [Fact]
        public void ConvertersShowValuesAsText()
        {
            // Invariant culture fixes the number format, so 3.5 appears with a point.
            Func<object, string> text = v => TypeDescriptor.GetConverter(v).ConvertToString(null, CultureInfo.InvariantCulture, v);
            var lane = new CenterLane();
            var road = new Road();
            // Only X is set, so the text starts with 1m and the rest read zero.
            road.RoadStartParameter.X = 1;

            Assert.Equal("1m, 2m, 90°", text(new SplineVector(1, 2, 90)));
            Assert.Equal("1m, 2m", text(new torneTec.ModelDesk.RoadGenerator.Data.Point(1, 2)));
            Assert.StartsWith("3.5m, Solid, 0.25m, Solid, 0.25m", text(lane));
            Assert.Equal("Solid, 0.25m, White", text(lane.LeftLine));
            Assert.Equal("1m, 0m, 0m, 0°, 0°", text(road.RoadStartParameter));
            Assert.Equal(Resources.InformationImageDropDownText, text(new InformationImage(null)));
            Assert.Equal("1, Dry", text(road.SurfaceCondition));
        }

        [Fact]
        public void EditorsReturnThePickedValue()
        {
            var road = new Road();
            var map = new HeightSineMap();
            Bitmap shown = null;

            // Clicking a radio button inside the drop-down picks the value the editor returns.
            Assert.Equal(InterpolationTypes.Cubic, Edit(road, "HeightInterpolation", c => ((RadioButton)Find(c, "RadioButtonCubic")).PerformClick()));
            Assert.Equal(LineInterpretationTypes.ISO, Edit(road, "LineInterpretation", c => ((RadioButton)Find(c, "RadioButtonISO")).PerformClick()));
            // The picture shown in the drop-down must be the same bitmap as the returned image.
            var image = Edit(map, "ShowInformation", c => shown = (Bitmap)((PictureBox)Find(c, "HelpPictureBox")).Image);
            Assert.Same(((InformationImage)image).Image, shown);
            // The image property is read-only: a grid offers an editor there only in the modal style.
            var descriptor = TypeDescriptor.GetProperties(map)["ShowInformation"];
            Assert.True(descriptor.IsReadOnly);
            Assert.Equal(UITypeEditorEditStyle.Modal, ((UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor))).GetEditStyle(null));
        }

        [Fact]
        public void TextureTypeListOffersWhatTheMapAllows()
        {
            var lists = new TableMap[] { new HeightMap(), new FrictionMap() }.Select(map =>
            {
                // The expected list is the set of texture values this map itself accepts.
                var allowed = Enum.GetValues(typeof(TextureType)).Cast<object>().Where(t => map.IsValidEnumValue("TextureType", typeof(TextureType), t)).ToArray();
                object[] offered = null;

                // Records what the list offers and selects its last entry, which the editor must
                // return.
                var picked = Edit(map, "TextureType", c => { var list = (ListBox)c; offered = list.Items.Cast<object>().ToArray(); list.SelectedIndex = offered.Length - 1; });

                Assert.Equal(allowed, offered);
                Assert.Equal(allowed.Last(), picked);
                return offered;
            }).ToArray();

            // Height and friction maps offer different texture lists.
            Assert.NotEqual(lists[0], lists[1]);
        }

        [Fact]
        public void TableButtonRequestsTheTableEditor()
        {
            var road = new Road();
            var map = new HeightMap();
            // The map is inserted so the request can come through the road's map collection.
            road.Maps.Insert(new MapPoint(1, 0, typeof(HeightMap)), map);
            TableMap requested = null;
            road.Maps.EditTableMapRequestHandler += m => requested = m;

            // Setting Table through its descriptor, as the grid does, raises the edit request.
            TypeDescriptor.GetProperties(map)["Table"].SetValue(map, true);

            Assert.Same(map, requested);
        }

        [Fact]
        public void RoadStartParameterEditsTheRoadStart()
        {
            var road = new Road();
            Action<string, double> edit = (name, value) => TypeDescriptor.GetProperties(road.RoadStartParameter)[name].SetValue(road.RoadStartParameter, value);

            // X moves the first segment's absolute X, Z sets the height at s 0, and Q sets the
            // lateral slope angle at s 0.
            edit("X", 5.0);
            edit("Z", 2.0);
            edit("Q", 3.0);

            Assert.Equal(5.0, road.Segments[0].FirstAbsoluteCoordinate.X, 6);
            Assert.Equal(2.0, road.Heights[0.0].H, 6);
            Assert.Equal(3.0, road.LateralSlopes[0.0].Angle, 6);
        }
    }
}
