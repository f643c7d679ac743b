using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace torneTec.ModelDesk.RoadGenerator.Data.XGrid
{  
  /// <summary>
  /// The information image may contain an image which should be shown in the PropertyGrid.
  /// </summary>
  [TypeConverter(typeof(InformationImageConverter))]
  [Editor(typeof(InformationImageEditor), typeof(UITypeEditor))]
  public class InformationImage : Element
  {
    //The image object           
    private Bitmap m_Image;

    /// <summary>
    /// The picture, which is currently shown
    /// </summary>
    /// <value>The image.</value>
    public Bitmap Image
    {
      set
      {
        // The change event is raised only on a real change; assigning the same bitmap again does
        // nothing.
        if (m_Image != value)
        {
          m_Image = value;
          //In case of an image change the information image's property grid entry should be refreshed.
          EmitPropertyChangedEvent(new PropertyChangedEventArgs("Image"));
        }
      }
      get
      {
        return m_Image;
      }
    }

    /// <summary>
    /// Create a new instance of an InformationImage
    /// </summary>    
    public InformationImage(Bitmap BM)
    {
      if (BM != null)
      {
        m_Image = BM;
      }
      else
      {
        // A missing bitmap is replaced by an empty 10 by 10 bitmap, so Image is never null after
        // construction.
        m_Image = new Bitmap(10, 10);
      }
    }

    /// <summary>
    /// Copy all attributes from another element
    /// </summary>        
    public override void CopyFrom(Element Item)
    {
      if (Item is InformationImage)
      {
        // A new bitmap is built from the source image, so the two elements hold separate bitmap
        // objects.
        Image = new Bitmap(((Item as InformationImage).Image));
      }
    }
  }
}
