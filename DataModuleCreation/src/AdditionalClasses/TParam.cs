/*
 * Parameter holder whose Value can be any object and can be set only inside this assembly.
 */
using System;

namespace AdditionalClasses
{
    public class TParam
    {
        public Object Value { get; internal set; }
    }
}
