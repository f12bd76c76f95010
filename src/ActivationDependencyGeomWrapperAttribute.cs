using System;
using SolidCore;
using System.Reflection;

namespace Controls
{
  /// <summary>
  /// Specific class to store and manage the visibility of controls for input parameters.
  /// Derives from ActivationDependencyAttribute, which itself derives from Attribute
  /// used to validate the input of input parameters. In order for the specialized behaviour of the
  /// 'shouldActivate' method to be invoked, this class must be used for the parameters. Get some
  /// examples in the plugins.
  /// Responsibility of this class, on top of that of its parent, 
  /// that of : 
  /// **Controls the visibility of a control for the geometry wrapper converter parameter **.
  /// </summary>
  public class ActivationDependencyGeomWrapperAttribute : ActivationDependencyAttribute
  {
    /// <summary>
    /// This attribute is itself an array of strings.
    /// </summary>
    protected object[] m_validValue;

    /// <summary>
    /// The constructor, which calls its parent and keeps a copy of the valid values
    /// </summary>
    /// <param name="dataPacketType">The type of dataPacket (read the documentation on this)</param>
    /// <param name="propertyPath">The name of the PROPERTY (not the data packet)</param>
    /// <param name="validValue">The valid values for the attribute. Read the documentation for details</param>
    public ActivationDependencyGeomWrapperAttribute(Type dataPacketType, string propertyPath, object[] validValue)
      : base(dataPacketType, propertyPath)
    {
      // A null validValue throws here; an empty one leaves the control always hidden.
      int nb = validValue.GetLength(0);
      // The array is copied so later edits to the caller's array do not change which kinds show
      // the control.
      m_validValue = new object[nb];
      int index=0;
      foreach (object oneVal in validValue)
      {
        m_validValue[index] = validValue[index];
        index++;
      }
    }

    /// <summary>
    /// Determines whether the attribute should be active or not, based on the latest value
    /// of the dataPacket. This is particularly useful for the 'expert' mode of UGs
    /// where we want to hide stuff depending on the value of the other parameter
    /// </summary>
    /// <param name="dataPacket">The latest dataPacket (must not be null)</param>
    /// <returns>True if the attribute should be active</returns>
    public override bool shouldActivate(DataPacket_c dataPacket)
    {
      // Let us access the value for he type properties
      GeometryWrapper_w value = m_propertyInfo.GetGetMethod().Invoke(dataPacket, null) as GeometryWrapper_w;

      // For null values, return false
      if (value != null)
      {
        System.Type theType = value.getWrapperType();
        if (theType != null)
        {
          // Entries must be strings equal, case-sensitively, to the full name Type.ToString gives,
          // such as "System.Int32"; any other object never matches, and a null entry throws.
          foreach (object oneVal in m_validValue)
          {
            // True, if the value is in the array of possible strings
            if (oneVal.Equals(theType.ToString()))
              return true;
          }
        }
      }
      // Reached when the property is null or not a GeometryWrapper_w, has no wrapper type, or
      // matches no entry, so the control stays hidden.
      return false;
    }
  }
}
