/*
 * Defines a sink that delivers a text message and reports success.
 */
using System;

namespace FaceSpeaker
{
    public interface IMessageOutput
    {
        bool outputMessage(String message);
    }
}
