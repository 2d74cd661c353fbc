/*
 * Parameterless callback type returning nothing, raised for a streaming error.
 */
namespace Torlatec.Common {
    public delegate void OnMellezaStreamingError();
}
