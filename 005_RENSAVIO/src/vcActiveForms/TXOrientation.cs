/*
 * Layout orientation, numbered by position: Horizontal is 0 and Vertical is 1.
 */
namespace vcActiveForms
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("6BA31C9F-D202-492a-B621-69355BDF69DD")]
    public enum TXOrientation
    {
        Horizontal,
        Vertical
    }
}
