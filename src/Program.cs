/*
 * Sets values in an XML config file from the command line: the first argument is the file path and
 * each following pair is a key and its new value. Every pair updates the value attribute of the
 * first matching add element under appSettings, and the whole document is then written back to the
 * same path.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace ReplaceKeyValue
{
    class Program
    {
        static void Main(string[] args)
        {
            // The count must be odd: the path plus whole pairs, so five arguments give two pairs.
            if (args == null || args.Length < 3 || args.Length % 2 == 0)
            {
                Console.WriteLine("Wrong number of arguments");
                Console.WriteLine("Usage: StringReplace C:\\Text.txt OldValue NewValue ");
            }
            else
            {
                string filePath = args[0];

                try
                {
                    XElement webConfig;
                    using (var reader = File.OpenText(filePath))
                    {
                        webConfig = XElement.Load(reader);
                    }

                    // The document is changed in memory and the file is only written once every
                    // key is set, so if any step below throws, the file is left as it was.
                    using (var writer = new StringWriter())
                    {
                        // Stepping by two keeps args[i] a key and args[i + 1] its value, always in
                        // range because the count is odd.
                        for (int i = 1; i < args.Length; i += 2)
                        {
                            // Only the first add with this key changes; later duplicates keep
                            // their old values.
                            var el = webConfig.Element("appSettings").Elements("add").Where(el2 => el2.Attribute("key").Value == args[i]).FirstOrDefault();

                            if (el == null)
                            {
                                Console.WriteLine(string.Format("Key {0} not found", args[i]));
                                continue;
                            }

                            el.Attribute("value").SetValue(args[i + 1]);

                            Console.WriteLine(string.Format("Replacing {0} with {1}", args[i], args[i + 1]));
                        }

                        // Only the root element is written, so an XML declaration in the loaded
                        // file is not kept.
                        writer.Write(webConfig);
                        File.WriteAllText(filePath, writer.ToString());
                    }
                }
                catch (FileNotFoundException fnfe)
                {
                    // Only a missing file is reported here; other exceptions are not caught.
                    Console.WriteLine(fnfe.Message);
                }
            }
        }
    }
}
