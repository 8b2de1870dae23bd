/*
 * Delegates for converting values on import, creating wrappers and writing values to a JsonWriter.
 */
using LitJson;

namespace Talvovik.LitJson
{
    internal delegate object ImporterFunc (object input);

    public delegate IJsonWrapper WrapperFactory ();

    internal delegate void ExporterFunc (object obj, JsonWriter writer);

}
