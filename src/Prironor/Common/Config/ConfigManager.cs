/*
 * Loads each config type once from its XML file under Config in the working directory and caches
 * it by type. When no file exists, it builds the type's defaults instead. Save writes the cached
 * instance back, and ResetDefault swaps the cached instance for fresh defaults before writing. One
 * lock over the cache serialises loading, saving and resetting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Prironor.Common.Utilities;

namespace Prironor.Common.Config
{
    /// <summary>
    /// A config whose defaults hold lists. XmlSerializer adds to the lists that a constructor has
    /// filled, so the defaults are set here, only when no file is read.
    /// </summary>
    public interface IDefaultConfig
    {
        /// <summary>
        /// Runs after the parameterless constructor, and only for a config built without a file.
        /// </summary>
        void SetDefault();
    }

    /// <summary>
    /// Loads each config class from Config\&lt;Class&gt;.xml under the working directory when it is
    /// first asked for, taking the class's defaults when the file is missing.
    /// </summary>
    public class ConfigManager
    {
        private static readonly object locker = new object();
        private static ConfigManager instance;

        private readonly string folder;
        private readonly Dictionary<Type, object> configs = new Dictionary<Type, object>();

        public static ConfigManager GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new ConfigManager();
                }
            }
            return instance;
        }

        protected ConfigManager()
        {
            // The folder is fixed when the instance is created, so a later change of working
            // directory does not move it.
            folder = Path.Combine(Environment.CurrentDirectory, "Config");
        }

        public ProgramConfig ProgramConfig
        {
            get { return Get<ProgramConfig>(); }
        }

        public SettingDataGridConfig SettingDataGridConfig
        {
            get { return Get<SettingDataGridConfig>(); }
        }

        public OptionIndexConfig OptionIndexConfig
        {
            get { return Get<OptionIndexConfig>(); }
        }

        public ServerXmlConfig ServerXmlConfig
        {
            get { return Get<ServerXmlConfig>(); }
        }

        public AccountConfig AccountConfig
        {
            get { return Get<AccountConfig>(); }
        }

        public MailConfig MailConfig
        {
            get { return Get<MailConfig>(); }
        }

        public ActionOrderWarningConfig ActionOrderWarningConfig
        {
            get { return Get<ActionOrderWarningConfig>(); }
        }

        public HoldShortcutsConfig HoldShortcutsConfig
        {
            get { return Get<HoldShortcutsConfig>(); }
        }

        /// <summary>The text of the "all" choice in exchange, product and instrument lists.</summary>
        public string GetCurrentAllField()
        {
            return ResourceUtility.LoadString("strAll");
        }

        public void Save<T>() where T : new()
        {
            lock (configs)
            {
                // Saving a type not yet loaded loads it first, from its file or from defaults, and
                // writes that.
                T config = Get<T>();
                Directory.CreateDirectory(folder);
                // File.Create overwrites an existing file.
                using (var stream = File.Create(PathOf(typeof(T))))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, config);
                }
            }
        }

        /// <summary>Replaces the config with its defaults and writes it.</summary>
        public void ResetDefault<T>() where T : new()
        {
            lock (configs)
            {
                // Code still holding the old instance keeps the old values; later Get calls return
                // the new defaults. The nested Save takes the same lock, which is allowed because
                // Monitor locks are reentrant.
                configs[typeof(T)] = Default<T>();
                Save<T>();
            }
        }

        private T Get<T>() where T : new()
        {
            lock (configs)
            {
                object config;
                if (!configs.TryGetValue(typeof(T), out config))
                {
                    string path = PathOf(typeof(T));
                    if (File.Exists(path))
                    {
                        using (var stream = File.OpenRead(path))
                        {
                            // If the XML cannot be read, the exception propagates and nothing is
                            // cached, so the next call tries the file again.
                            config = new XmlSerializer(typeof(T)).Deserialize(stream);
                        }
                    }
                    else
                    {
                        config = Default<T>();
                    }
                    configs[typeof(T)] = config;
                }
                return (T)config;
            }
        }

        private static T Default<T>() where T : new()
        {
            T config = new T();
            (config as IDefaultConfig)?.SetDefault();
            return config;
        }

        private string PathOf(Type type)
        {
            // For example, ProgramConfig maps to Config\ProgramConfig.xml.
            return Path.Combine(folder, type.Name + ".xml");
        }
    }
}
