/*
 * Receives processing results and metadata objects, turns them into byte results, optionally
 * writes them to files under a target directory, and passes every result on through the
 * DataAvailable event. Initialize deserializes the parameters and resolves the output directory
 * before anything is processed. InitAction checks the recording's termination state, and only then
 * are objects processed. FilterDataObject decides which objects reach ProcessDataObjectAction. A
 * shared counter numbers the written files.
 */
using System;
using System.Text;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.NGPrePro;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using System.IO;
using System.Threading;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.MetaDataSink
{
  [DPComponent(ComponentType = typeof(MetaDataSink), ReqVersion = 1, OverwritesInput = false)]
  public class MetaDataSink : BasicDPComponentTQ, IDataSink
  {
    #region IDataSink Members
    /// <summary>
    /// Explicit interface implementation that forwards subscriptions to the DataAvailable event
    /// used by OnDataAvailable.
    /// </summary>
    event EventHandler<DataAvailableEventArguments> IDataSink.DataAvailable
    {
      add { DataAvailable += value; }
      remove { DataAvailable -= value; }
    }

    #endregion

    private string _baseDirectory;
    private MetaDataSinkParameter _params;

    /// <summary>
    /// Mittels Deserialisierung von <paramref name="config"/> werden die notwendigen Parameter geladen.
    /// Der Name, den die Pipeline dem Modul zuweist, wird durch <paramref name="name"/> uebergeben.
    /// Die Metadaten können mittels <paramref name="globalMetaData"/> ausgelesen werden.
    /// </summary>
    public override void Initialize(string name, XElement config, DPMetaDataStorage globalMetaData)
    {
      base.Initialize(name, config, globalMetaData);

      // Without parameters in the config the defaults of MetaDataSinkParameter are used.
      this._params = DeserializeParams<MetaDataSinkParameter>(config, required: false);

      try
      {
        // MemoryOnly defaults to true, so files are written only when the configuration sets it to
        // false.
        if (!_params.MemoryOnly)
        {
          this._baseDirectory = GetStringFromMetaData("baseDirectory");
          // Path.Combine returns TargetDir unchanged if it is already rooted; otherwise TargetDir
          // is resolved below the base directory taken from the metadata.
          this._params.TargetDir = Path.Combine(this._baseDirectory, _params.TargetDir);

          if (!System.IO.Directory.Exists(this._params.TargetDir))
          {
            try
            {
              System.IO.Directory.CreateDirectory(this._params.TargetDir);
            }
            catch (Exception ex)
            {
              Logger.Warn("MetaDataSink: Error while creating directory \"{0}\": {1}, details: \"{2}\"", this._params.TargetDir, ex.Message, ex);
              // If the directory cannot be created, initialization still succeeds, but every later
              // result stays in memory and no file is written.
              _params.MemoryOnly = true;
            }
          }
        }

        OnInitialized();
      }
      catch (Exception ex)
      {
        // Any exception here, including a missing baseDirectory, is reported as an error, and
        // OnInitialized is not reached.
        OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
      }
    }

    /// <summary>
    /// Filter incoming dataObjects.
    /// Handles <see cref="IDPResult"/>, <see cref="IDPDataObject"/> and <see cref="NGPreProComponentInput"/>, ignores <see cref="ProjectionMatrixStorage"/>.
    /// </summary>
    protected override FilterDataObjectResultType FilterDataObject(Object dataObject)
    {
      if (dataObject is IDPResult || dataObject is IDPDataObject || dataObject is NGPreProComponentInput)
      {
        return FilterDataObjectResultType.PROCESSOBJECT;
      }

      if (dataObject is ProjectionMatrixStorage)
      {
        return FilterDataObjectResultType.OMIT_OBJECT;
      }

      // Any other type is reported as an unexpected error rather than being silently skipped.
      return FilterDataObjectResultType.UNEXPECTED_ERROR;
    }

    protected override Boolean InitAction(Object dataObject)
    {
      // Whether processing proceeds depends on the recording's termination state; see
      // CheckNormalTermination.
      return CheckNormalTermination();
    }

    protected override void ProcessDataObjectAction(Object dataObject)
    {
      IDPResult result;

      // Ready-made results pass through unchanged, while data objects and NGPrePro inputs are
      // first converted into an XML byte result.
      if (dataObject is IDPResult receivedResult)
      {
        result = receivedResult;
        this.Logger.Debug("received {0} prefix {1}", result.Type, result.Prefix);
      }
      else
      {
        result = this.GetMetaDataBytes(dataObject);
        if (result == null)
        {
          return;
        }
      }

      if (!this._params.MemoryOnly)
      {
        string fileName = null;
        try
        {
          // Results from GetMetaDataBytes carry the configured ResultType and so take this branch.
          // With the default pattern the first file is "Xml_000.xml", because the counter starts
          // at -1.
          if (this._params.ResultType == result.Type)
          {
            int fileCounter = Interlocked.Increment(ref _counter);
            fileName = String.Format(this._params.OutputBaseName, fileCounter);
          }
          else if (result.Type == DataObjectResultType.FloatArrayTxt)
          {
            //write FloatArrayTxt based result out if no other hint exists
            int fileCounter = Interlocked.Increment(ref _counter);
            // A FloatArrayTxt result with prefix "p" whose counter value is 5 becomes
            // "p_0005.txt". The counter is shared with the branch above, so the numbers
            // interleave.
            fileName = $"{result.Prefix}_{fileCounter:D4}.txt";
          }

        }
        catch (FormatException ex)
        {
          // An invalid OutputBaseName pattern only skips writing the file; the result is still
          // forwarded below.
          fileName = null;
          this.Logger.Warn("Error using MetaDataSinkParameter.OutputBaseName: \"{0}\"", ex.Message);
        }

        if (!String.IsNullOrEmpty(fileName))
        {
          File.WriteAllBytes(Path.Combine(this._params.TargetDir, fileName), result.Data);
        }
      }
      if (result != null)
      {
        OnDataAvailable(result.Data, result.Type, result.Prefix);
      }

    }

    protected override void FinishAction()
    {
      this.Logger.Debug("FinishProcessing called");
    }
    #region private Functions
    /// <summary>
    /// Starting at -1 makes the first Interlocked.Increment return 0. The atomic increment keeps
    /// the numbers unique even if several threads process objects concurrently.
    /// </summary>
    private int _counter = -1;
    protected IDPResult GetMetaDataBytes(Object dataObject)
    {
      string xml = null;

      if (dataObject is IDPDataObject sdo)
      {
        // Reads the "ngprepro" metadata entry at the index that the data object records for that
        // key.
        xml = this.GetMetaData<string>("ngprepro", sdo.GetMetaDataIndex("ngprepro"));
      }
      else if (dataObject is NGPreProComponentInput prcObj)

      {
        this.Logger.Debug("GetMetaDataBytes: NGPreProComponentInput");
        xml = prcObj.Xml;
      }

      // Objects that yield no XML produce no result, so the caller neither writes nor forwards
      // anything.
      if (xml == null)
      {
        return null;
      }

      if (this._params.UsePrettyPrint)
      {
        try
        {
          XDocument xDoc = XDocument.Parse(xml);
          // SaveOptions.None re-emits the XML with indentation. If parsing fails, the original
          // unformatted string is kept.
          xml = xDoc.ToString(SaveOptions.None);
        }
        catch (Exception ex)
        {
          this.Logger.Info("Error during xml parsing for pretty print: \"{0}\"", ex);
        }
      }

      // Encoding.UTF8.GetBytes writes no byte order mark.
      byte[] bytes = Encoding.UTF8.GetBytes(xml);
      this.Logger.Debug("GetMetaDataBytes: Encode to {0} complete.", Encoding.UTF8.EncodingName);

      return new BasicResult(bytes, this._params.ResultType);
    }

    private bool CheckNormalTermination()
    {
      LogLevel loglevelToUse = LogLevel.ERROR;

      var endData = this.GetRecordingEnd();
      if (endData != null)
      {
        // Only a non-OK termination needs the program check; an OK termination falls through and
        // returns true.
        if (endData.Dose.TerminationState != P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK)
        {
          var startData = this.GetRecordingBeginV2();
          if (startData != null)
          {
            // For a generic program number, the preselected program number decides the category
            // instead.
            var programId = MiscStaticTools.IsGeneric(startData.Image.ProgramNr) ? startData.Image.PreselProgramNr : startData.Image.ProgramNr;

            bool isFlow2Fct = (uint)programId >= 256u && (uint)programId < 511u;

            bool isCFct = (uint)programId >= 0u && (uint)programId < 255u;

            bool isCoFct = (uint)programId >= 512u && (uint)programId < 767u;

            //allow termination error only for C-fct programs, for all other programs the result would be useless
            if (isCFct || isCoFct || isFlow2Fct)
            {
              loglevelToUse = LogLevel.WARN;
            }
          }
          else
          {
            // Without begin data the program cannot be classified, so the level stays ERROR and
            // processing is refused.
            this.OnError(new DataProcessingException("No ImageBegin received"), LogLevel.WARN, GetTranslator().GENERAL_METADATA_MISSING);
          }
          var errortext = String.Format("Found TerminationState {0}, expected P2K_TERMINATION_OK. Not creating MetaData", endData.Dose.TerminationState);
          OnError(new DataProcessingException(errortext), loglevelToUse, GetTranslator().ACQ_ABNORMALTERMINATION);
          // The abnormal termination is always reported. Processing continues only when it was
          // downgraded to a warning, for example for program id 300.
          return loglevelToUse != LogLevel.ERROR;
        }
      }
      else
      {
        var errortext = String.Format("RecordingDataEnd not found, assuming abnormal termination");
        // A missing recording end is treated as abnormal termination, and processing is refused.
        OnError(new DataProcessingException(errortext), LogLevel.ERROR, GetTranslator().ACQ_ABNORMALTERMINATION);
        return false;
      }

      return true;
    }

    #endregion
  }
}
