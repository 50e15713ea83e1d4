/*
 * Declares a callback matching the standard sender and EventArgs event shape.
 */
using System;

namespace DriveSupport
{
    public delegate void ParameterSetUpdatedHandler(object sender, System.EventArgs e);
}
