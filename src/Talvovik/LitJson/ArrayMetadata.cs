/*
 * Private record of an element type and whether it is an array or a list.
 */
using System;

namespace Talvovik.LitJson
{
    internal struct ArrayMetadata
    {
        private Type element_type;
        private bool is_array;
        private bool is_list;
    }
}
