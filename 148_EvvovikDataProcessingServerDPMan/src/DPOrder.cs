namespace Evvovik.DataProcessing.Server.DPManager
{
    /// <summary>
    /// A simple implementation of the IDPOrder interface.
    /// </summary>
    public class DPOrder : IDPOrder
    {
        /// <summary>
        /// Initializes a new instance of the DPOrder class
        /// </summary>
        public DPOrder()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the DPOrder class
        /// </summary>
        /// <param name="configurationName">the recipe name</param>
        /// <param name="xmlConfiguration">the recipe xml string</param>
        /// <param name="createChainGraph">create the chain graph</param>
        public DPOrder(string configurationName, string xmlConfiguration, bool createChainGraph)
        {
            // Differ ignores ConfigurationName, so renaming a recipe alone never causes a rebuild.
            ConfigurationName = configurationName;
            // Compared as an exact string, so even a whitespace change counts as a different
            // order. A null rhs always differs.
            XMLConfiguration = xmlConfiguration;
            // CreateChainGraph takes no part in Differ.
            CreateChainGraph = createChainGraph;
        }

        /// <summary>
        /// Gets or sets the canfiguration name (recipe name).
        /// </summary>
        public string ConfigurationName { get; set; }

        /// <summary>
        /// Gets or sets the xml configuration (contains the complete chain, recipe).
        /// </summary>
        public string XMLConfiguration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to create the chain graph.
        /// </summary>
        public bool CreateChainGraph { get; set; }

        /// <summary>
        /// Differ this instance to the passed [order] object.
        /// </summary>
        /// <param name="rhs">the order to compare with</param>
        /// <returns>true if they differ</returns>
        public bool Differ(IDPOrder rhs)
        {
            // Just compare the chain definition
            return rhs == null || this.XMLConfiguration != rhs.XMLConfiguration;
        }
    }
}
