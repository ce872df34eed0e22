// The designer's part (Visual Studio / Blend would do this): given a design assembly on the command line,
// find its IProvideAttributeTable class, read AttributeTable and print the attributes each type was given.
// Usage: mono DesignTableExample.exe path/to/X.Design.dll
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Windows.Design.Metadata;

namespace DesignTableExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: DesignTableExample <design assembly>");
                return 2;
            }
            Assembly design = Assembly.LoadFrom(args[0]);
            Type[] providers = design.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IProvideAttributeTable).IsAssignableFrom(t))
                .ToArray();
            if (providers.Length == 0)
            {
                Console.Error.WriteLine("no IProvideAttributeTable class in " + design.GetName().Name);
                return 1;
            }
            foreach (Type provider in providers)
            {
                Console.WriteLine(design.GetName().Name + ": " + provider.FullName);
                AttributeTable table = ((IProvideAttributeTable)Activator.CreateInstance(provider, true)).AttributeTable;
                foreach (Type type in table.AttributedTypes)
                {
                    Console.WriteLine("  " + type.FullName);
                    foreach (Attribute attribute in table.GetCustomAttributes(type))
                        Console.WriteLine("    " + Describe(attribute));
                }
            }
            return 0;
        }

        // The attribute's type name and its public properties, e.g. DescriptionAttribute(Description="...").
        static string Describe(Attribute attribute)
        {
            var values = attribute.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType != typeof(Attribute) && p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + "=" + Format(p.GetValue(attribute, null)));
            return attribute.GetType().Name + "(" + string.Join(", ", values) + ")";
        }

        static string Format(object value)
        {
            return value is string ? "\"" + value + "\"" : Convert.ToString(value);
        }
    }
}
