/*
 * Caption styles, numbered by position: None is 0 through Center is 5.
 */
namespace vcActiveForms
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("161C25CA-1732-4791-B51A-36CED7C35683")]
    public enum TXCaptionStyle
    {
        None,
        Title,
        Frame,
        Left,
        Right,
        Center
    }
}
