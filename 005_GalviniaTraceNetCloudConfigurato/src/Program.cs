using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.IoC;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Galvinia.TraceNetCloud.Configurator.IoC;
using Galvinia.TraceNetCloud.Configurator.Forms;
using Galvinia.TraceNetCloud.Core.IoC;

namespace Galvinia.TraceNetCloud.Configurator
{
    static class Program
    {
        private static bool _auto = false;
        private static string _sqlAdminId = null;
        private static string _sqlAdminPass = null;
        private enum Parameter
        {
            Invalid = 0,
            Interactive,
            SqlAdminId,
            SqlAdminPass,
            AutoConfig
        }

        private static readonly HashSet<string> SwitchCharacters = new() { "--", "/", "-" };

        [STAThread]
        static void Main(params string[] args)
        {
            ReadCommandLineArguments(args);
            // Credentials must be parsed before the form is built so the prompt can use them;
            // either may be null.
            SqlAdminPrompt.SetCredentials(_sqlAdminId, _sqlAdminPass);

            ServiceCollection services = new();
            WireDependencyInjection(services);

#if !NETFRAMEWORK
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The provider is disposed only after Run returns, so scoped services stay alive while
            // the main window is open.
            using var provider = services.BuildServiceProvider();
            var mainForm = provider.GetRequiredService<FrmMain>();
            mainForm.AutoConfigure(_auto);
            Application.Run(mainForm);
        }

        private static void WireDependencyInjection(IServiceCollection services)
        {
            services.AddScoped<FrmMain>();
            services.AddConfiguration();
            services.AddLogHelper();
            services.AddCoreServices();
            services.AddConfigurationServices();
        }

        private static void ReadCommandLineArguments(params string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments that are not recognised switches, including stray values, are skipped
                // silently.
                if (IsParameter(args[i], out Parameter parameter))
                {
                    Parameter nested;
                    switch (parameter)
                    {
                        case Parameter.Interactive:
                            _auto = false;
                            break;
                        case Parameter.SqlAdminId:
                            if (i + 1 < args.Length)
                            {
                                // Consumes the following argument as the value; if that argument
                                // is itself a switch, the index is stepped back so the switch is
                                // still processed.
                                _sqlAdminId = args[++i];
                                if (IsParameter(_sqlAdminId, out nested))
                                {
                                    // A missing or switch-like value clears any id set by an
                                    // earlier occurrence, so the last occurrence wins.
                                    _sqlAdminId = null;
                                    i--;
                                }
                            }
                            else
                                _sqlAdminId = null;
                            break;
                        case Parameter.SqlAdminPass:
                            if (i + 1 < args.Length)
                            {
                                // Same value handling as the id: a following switch is not taken
                                // as the password and is read on the next pass.
                                _sqlAdminPass = args[++i];
                                if (IsParameter(_sqlAdminPass, out nested))
                                {
                                    _sqlAdminPass = null;
                                    i--;
                                }
                            }
                            else
                                _sqlAdminPass = null;
                            break;
                        case Parameter.AutoConfig:
                            _auto = true;
                            break;
                        default: break;
                    }
                }
            }
        }

        private static bool IsParameter(string arg, out Parameter parameter)
        {
            // Prefixes tried run from length 1 to Length-2, so "-" is matched before "--" and at
            // least one character always remains as the switch name.
            for (int i = 1; i < arg.Length - 1; i++)
            {
                // For "--SqlAdminId", the prefix "-" leaves "-SqlAdminId", which fails to parse,
                // so the loop continues to "--".
                if (SwitchCharacters.Contains(arg[..i]))
                {
                    // Matching is case-insensitive; a numeric name such as "-2" also parses, since
                    // Enum.TryParse accepts numbers.
                    if (Enum.TryParse<Parameter>(arg[i..].Trim(), true, out parameter))
                    {
                        return true;
                    }
                }
            }
            parameter = Parameter.Invalid;
            return false;
        }


    }
}
