using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Server.Interfaces;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Server.DPManager
{
    /// <summary>
    /// The chain builder driven by an IChainConfig (see IDPChainBuilder of Server.Interfaces)
    /// </summary>
    public partial class DPChainBuilder
    {
        /// <summary>
        /// Graph of the chain built by the last Initialize(IChainConfig), compared by Reset
        /// </summary>
        private ChainGraphStructure _currentCgs;

        /// <summary>
        /// The plug-in folder is taken as given; a missing folder fails in Initialize.
        /// </summary>
        public DPChainBuilder(string catalogPath, DPMetaDataStorage globalMetaData)
            : this(globalMetaData)
        {
            _catalogPath = catalogPath;
        }

        [Import(typeof(IDPConfigCreator), AllowDefault = true)]
        private IDPConfigCreator _configCreator;

        /// <summary>
        /// Config creator exported by a plug-in of the catalog folder; null if there is none.
        /// It is asked for before the first Initialize, so the catalog is composed here then.
        /// </summary>
        public IDPConfigCreator ConfigCreator
        {
            get
            {
                if (_container == null)
                {
                    _container = new CompositionContainer(new DirectoryCatalog(_catalogPath));
                    _container.ComposeParts(this);
                }
                return _configCreator;
            }
        }

        /// <summary>
        /// Stores the global parameters of the chain in the global meta data (int, else double, else
        /// string) and builds the chain.
        /// </summary>
        public void Initialize(IChainConfig chainConfig)
        {
            if (GlobalMetaData == null)
            {
                throw new NotSupportedException("DPChainBuilder.Initialize: GlobalMetaData is null");
            }

            SetGlobalParameter(chainConfig);

            var globalParams = new SchemeGlobalParams(chainConfig.XMLString);
            Initialize(globalParams);
            _currentCgs = MakeChainGraphStructure(globalParams);
        }

        /// <summary>
        /// Same graph as the current chain: the components are initialized again in place with the
        /// new parameters. Otherwise the chain is built anew.
        /// </summary>
        public void Reset(IChainConfig chainConfig)
        {
            var globalParams = new SchemeGlobalParams(chainConfig.XMLString);
            if (_chain == null || _currentCgs == null || !_currentCgs.EqualsNotNull(MakeChainGraphStructure(globalParams), out bool _))
            {
                _logger.Info("Reset: chain structure changed, building the chain again");
                Initialize(chainConfig);
                return;
            }

            SetGlobalParameter(chainConfig);
            foreach (XElement compNode in globalParams.GetComponentList())
            {
                string compName = compNode.Attribute("name").Value;
                IDPComponent component;
                if (!_chain.TryGetValue(compName, out component))
                {
                    throw new DataProcessingException(string.Format("Reset: Component not found in chain, name = \"{0}\"", compName));
                }
                component.Initialize(compName, compNode.Element("Params"), GlobalMetaData);
            }
            _logger.Info("Reset: all components initialized again");
        }

        private void SetGlobalParameter(IChainConfig chainConfig)
        {
            foreach (var globalParameter in chainConfig.GlobalParameter)
            {
                if (int.TryParse(globalParameter.Value, out int intVal))
                {
                    GlobalMetaData.SetMetaData(globalParameter.Key, intVal, false);
                }
                else if (double.TryParse(globalParameter.Value, out double doubleVal))
                {
                    GlobalMetaData.SetMetaData(globalParameter.Key, doubleVal, false);
                }
                else
                {
                    GlobalMetaData.SetMetaData(globalParameter.Key, globalParameter.Value, false);
                }
            }
        }
    }
}
