/*
 * Discovers plugins of type T with MEF by loading assemblies under a plugin folder and composing
 * them into the _plugins import. Plugins loads lazily on first read. LoadPlugins scans every *.dll
 * in the folder and its subfolders, logs the loader errors of files that fail to load and skips
 * them, then composes the remaining catalogs into this instance. LoadPluginsFromDirectoryCatalog
 * is an alternative that reads only the top folder and rethrows load failures, and subclasses can
 * override either.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Util;

namespace DRAVEVIO.TELNEREX.Commons
{
    /// <summary>
    ///     Base class for plugin management software.
    ///     Plugins to the inheriting software should be implementations of type T and
    ///     are placed in subfolders of its corresponding plugin folder.
    /// </summary>
    /// <typeparam name="T">Plugin type</typeparam>
    public class PluginRegistry<T>
    {
        /// <summary>
        /// Filled by ComposeParts with every exported T found in the catalog. It stays null until a
        /// load runs, and Plugins uses that null as its not-yet-loaded flag.
        /// </summary>
        [ImportMany] private IEnumerable<T> _plugins;

        protected readonly string _pluginPath;
        protected readonly ILogger logger;

        public PluginRegistry(string pluginPath, ILogger logger)
        {
            _pluginPath = pluginPath;
            this.logger = logger;
        }

        public IEnumerable<T> Plugins
        {
            get
            {
                if (_plugins == null)
                    LoadPlugins();
                return _plugins;
            }
        }

        public T GetPlugin(string fullName)
        {
            // Matches on the runtime type's full name. It returns default(T) when no plugin
            // matches and throws if several loaded plugins share that type name.
            return Plugins.SingleOrDefault(t => t.GetType().FullName == fullName);
        }

        protected virtual void LoadPluginsFromDirectoryCatalog()
        {
            logger.Log(LogLevel.Debug, "Loading plugins of type " + typeof(T).Name);
            var pluginCatalog = new DirectoryCatalog(_pluginPath);
            var container = new CompositionContainer(pluginCatalog);
            try
            {
                container.ComposeParts(this);
            }
            catch (ReflectionTypeLoadException ex)
            {
                foreach (var item in ex.LoaderExceptions)
                {
                    logger.Log(LogLevel.Debug, item.Message, item);
                }
                // Unlike LoadPlugins, this path only logs the loader errors for diagnosis and then
                // rethrows the exception to the caller.
                throw;
            }
        }

        protected virtual void LoadPlugins()
        {
            logger.Log(LogLevel.Debug, "Loading plugins of type " + typeof(T).Name);
            var aggregatedCatalog = new AggregateCatalog();

            var directory = new DirectoryInfo(_pluginPath);
            var dlls = directory.GetFiles("*.dll", SearchOption.AllDirectories);

            foreach (var dll in dlls)
            {
                try
                {
                    var assemblyCatalog = new AssemblyCatalog(dll.FullName);
                    // Enumerating Parts makes the catalog read the assembly's types now. A
                    // type-load failure is therefore raised inside this try and the DLL is left
                    // out, instead of failing the later composition.
                    var parts = assemblyCatalog.Parts.ToArray();
                    aggregatedCatalog.Catalogs.Add(assemblyCatalog);
                }
                catch (ReflectionTypeLoadException ex)
                {
                    foreach (var item in ex.LoaderExceptions)
                    {
                        logger.Log(LogLevel.Debug, item.Message, item);
                    }
                }
                catch (BadImageFormatException ex)
                {
                    logger.Log(LogLevel.Debug, ex.Message, ex);
                }
            }
            {
                var container = new CompositionContainer(aggregatedCatalog);
                container.ComposeParts(this);
            }
        }
    }
}
