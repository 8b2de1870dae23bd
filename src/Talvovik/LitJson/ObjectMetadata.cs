/*
 * Private record of an element type, whether it is a dictionary, and its properties by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Talvovik.LitJson
{
    internal struct ObjectMetadata
    {
        private Type element_type;
        private bool is_dictionary;
        private IDictionary<string, PropertyMetadata> properties;
    }
}
