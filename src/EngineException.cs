/*
 * Exception type that carries only a message and derives from ApplicationException.
 */
using System;

class EngineException : ApplicationException {
    public EngineException(string message) : base(message) {
    }
}
