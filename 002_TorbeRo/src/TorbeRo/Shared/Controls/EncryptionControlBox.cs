namespace TorbeRo.Shared.Controls
{
    /// <summary>
    /// The encryption control as this product's Advanced page hosts it; it keeps the base
    /// layout and behaviour unchanged.
    /// </summary>
    public class EncryptionControlBox : EncryptionControl
    {
    }
}
