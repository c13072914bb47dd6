/*
 * Holds a single integer Version behind a property whose setter stores the value without any
 * check.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.PackageDeployment
{
    public class ManifestDto
    {
        private int _version;

        public int Version
        {
            get => _version;
            set 
            { 
                _version = value;
            }
        }
    }
}
