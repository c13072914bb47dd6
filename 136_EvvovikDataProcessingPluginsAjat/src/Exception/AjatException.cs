/*
 * Defines an abstract exception base that carries a log severity and lets each subclass supply a
 * user-facing text taken from a Translator. The five concrete subclasses fix the severity in their
 * constructors: ERROR for the not-initialized and both decode failures, FATAL for the X-ray and
 * dark frame failures. The raw message goes to System.Exception, so callers can log it and show
 * the translated text separately.
 */
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Exception
{
    /// <summary>
    /// The name is fully qualified because the enclosing namespace ends in Exception, which would
    /// otherwise resolve the bare name to that namespace.
    /// </summary>
    public abstract class AjatException : System.Exception
    {
        public LogLevel LogLevel { get; }

        protected AjatException(LogLevel logLevel, string message) : base(message)
        {
            LogLevel = logLevel;
        }

        /// <summary>
        /// Each override returns one fixed translator entry, and the exception's own message is not
        /// used, so the translated text never includes failure details.
        /// </summary>
        public abstract string GetTranslatedMessage(Translator translator);
    }

    public class AjatNotInitializedException : AjatException
    {
        public AjatNotInitializedException(string message) : base(LogLevel.ERROR, message) { }

        public override string GetTranslatedMessage(Translator translator)
        {
            return translator.GENERAL_INITIALIZATION;
        }
    }

    public class AjatXrayFrameException : AjatException
    {
        public AjatXrayFrameException(string message) : base(LogLevel.FATAL, message) { }

        public override string GetTranslatedMessage(Translator translator)
        {
            return translator.XRAY_XRAYERROR;
        }
    }

    public class AjatDarkFrameException : AjatException
    {
        public AjatDarkFrameException(string message) : base(LogLevel.FATAL, message) { }

        public override string GetTranslatedMessage(Translator translator)
        {
            return translator.DARKCURRENT_DCERROR;
        }
    }

    public class AjatDecodeException : AjatException
    {
        public AjatDecodeException(string message) : base(LogLevel.ERROR, message) { }

        public override string GetTranslatedMessage(Translator translator)
        {
            return translator.AJATFRAMECORRECTOR_DECODEERROR;
        }
    }

    public class AjatComponentDecodeException : AjatException
    {
        public AjatComponentDecodeException(string message) : base(LogLevel.ERROR, message) { }

        public override string GetTranslatedMessage(Translator translator)
        {
            return translator.AJATCOMPONENT_DECODEERROR;
        }
    }
}
