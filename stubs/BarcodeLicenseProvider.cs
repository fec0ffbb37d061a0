// Stand-in for the maker's licensing, which can't be had: it refuses every licence request, and no
// licence key ships with this project.
using System;
using System.ComponentModel;

namespace Solrimex.Barcodes
{
    internal class BarcodeLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No valid licence was found for " + type.Name + ".");

            return null;
        }
    }
}
