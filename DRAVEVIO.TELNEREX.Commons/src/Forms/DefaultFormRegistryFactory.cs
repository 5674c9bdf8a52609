/*
 * Builds form registries from URIs, and only file URIs are supported. Every path ends in a
 * FileSystemFormRegistry that gets the same injected serializer and logger. Create(Uri) uses the
 * URI's local path as the registry location as given. The Form and form-base-URI paths first pass
 * that path through FileSystemFormRegistry.GetRegistryPath.
 */
using System;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Forms;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Properties;

namespace DRAVEVIO.TELNEREX.Commons.Forms
{
    public class DefaultFormRegistryFactory : IFormRegistryFactory
    {
        private readonly ILogger _logger;
        private readonly IXmlMappingSerializer _mappingSerializer;



        public DefaultFormRegistryFactory(ILogger logger, IXmlMappingSerializer mappingSerializer)
        {
            _logger = logger;
            _mappingSerializer = mappingSerializer;
        }



        public IFormRegistry Create(Uri baseUri)
        {
            // Any non-file URI, such as an http one, falls through to NotSupportedException.
            if (baseUri.IsFile)
            {
                return new FileSystemFormRegistry(baseUri.LocalPath,_mappingSerializer, _logger);
            }
            throw new NotSupportedException(Resources.exception_unsupportedFormRegistryUriType);
        }

        public IFormRegistry Create(Form form)
        {
            if (form.BaseUri == null)
            {
                // The exception names the form argument even though it is the form's BaseUri that
                // is missing.
                throw new ArgumentNullException("form", Resources.exception_formUndefinedBaseUri);
            }
            // Delegates so both form-based paths share the null check and the GetRegistryPath
            // mapping.
            return CreateFromFormBaseUri(form.BaseUri);
        }

        public IFormRegistry CreateFromFormBaseUri(Uri formBaseUri)
        {
            if (formBaseUri == null)
            {
                throw new ArgumentNullException("formBaseUri");
            }
            if (formBaseUri.IsFile)
            {
                return new FileSystemFormRegistry(
                    FileSystemFormRegistry.GetRegistryPath(formBaseUri.LocalPath),
                    _mappingSerializer, 
                    _logger);
            }
            throw new NotSupportedException(Resources.exception_unsupportedFormRegistryUriType);
        }
    }
}
