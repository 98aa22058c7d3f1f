/*
 * Declares a handler signature taking a sender and plain EventArgs, carrying no changed value.
 */
using System;

namespace IxmeRio
{
    public delegate void ValueChangedHandler(object sender, EventArgs e);
}
