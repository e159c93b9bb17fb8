/*
 * Path helpers built on Path.Combine: the CombinePath overloads join segments, GetCanonicalPath
 * resolves a path against the current directory and drops empty, "." and ".." segments, and
 * MakeRelativePath compares two canonical paths segment by segment to express one relative to the
 * other.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Thanos.Core
{
    public class PathUtils
    {
        public static string CombinePath(string first, string second)
        {
            return Path.Combine(first, second);
        }

        public static string CombinePath(string first, string second, string third)
        {
            return CombinePath(CombinePath(first, second), third);
        }

        public static string CombinePath(string first, string second, string third, string forth)
        {
            return CombinePath(CombinePath(first, second, third), forth);
        }

        /// <summary>
        /// Zero segments give an empty string and one segment is returned unchanged; otherwise
        /// segments are folded left to right, so a rooted later segment replaces everything before
        /// it, as Path.Combine does.
        /// </summary>
        public static string CombinePath(params string[] paths)
        {
            if (paths.Length == 0)
            {
                return string.Empty;
            }

            if (paths.Length == 1)
            {
                return paths[0];
            }

            string result = paths[0];
            for (int i = 1; i < paths.Length; i++)
            {
                result = Path.Combine(result, paths[i]);
            }

            return result;
        }

        public static string GetCanonicalPath(string path)
        {
            string combinedPath;
            // A leading '/' or a drive prefix such as "C:" counts as already rooted; anything else
            // is taken relative to the working directory.
            if (path.StartsWith("/") || (path.Length >= 2 && Char.IsLetter(path[0]) && path[1] == ':'))
            {
                combinedPath = path;
            } else
            {
                combinedPath = Path.Combine(Directory.GetCurrentDirectory(), path);
            }

            // Both separators are split on, so mixed-separator input is handled; the empty parts
            // that come from a leading or doubled separator are skipped below.
            string[] pathParts = combinedPath.Split(new[] { '/', '\\' });

            List<string> finalParts = new List<string>();

            bool isAbsolute = true;
            for (int i = 0; i < pathParts.Length; ++i)
            {
                string part = pathParts[i];

                if (string.IsNullOrEmpty(part))
                {
                    continue;
                } else if (part == ".")
                {
                    continue;
                } else if (part == "..")
                {
                    // ".." drops the segment collected just before it, e.g. "/a/b/../c" leaves [a,
                    // c] and yields "/a/c" (with the platform separator).
                    finalParts.RemoveAt(finalParts.Count - 1);
                } else if (i == 0 && part.Length == 2 && Char.IsLetter(part[0]) && part[1] == ':')
                {
                    // The drive part is lowercased and carries its own trailing separator, so no
                    // leading separator is added for it and drive letters compare equal regardless
                    // of case.
                    finalParts.Add(part.ToLower() + Path.DirectorySeparatorChar);
                    isAbsolute = false;
                }
                else
                {
                    finalParts.Add(part);
                }
            }

            string prefix = (isAbsolute) ? Path.DirectorySeparatorChar.ToString() : string.Empty;

            return prefix + CombinePath(finalParts.ToArray());
        }

        /// <summary>
        /// Example: path "/a/b/c.txt" and dir "/a/d" split into ["", a, b, c.txt] and ["", a, d];
        /// the shared "" and "a" are dropped, one ".." replaces "d", giving "../b/c.txt".
        /// </summary>
        public static string MakeRelativePath(string path, string relativeToDir)
        {
            List<string> pathParts = new List<string>(GetCanonicalPath(path).Split(new[] { '/', '\\' }));

            List<string> relativeToParts = new List<string>(GetCanonicalPath(relativeToDir).Split(new[] { '/', '\\' }));

            while (pathParts.Count > 0 && relativeToParts.Count > 0 && pathParts[0] == relativeToParts[0])
            {
                pathParts.RemoveAt(0);
                relativeToParts.RemoveAt(0);
            }
            List<string> finalParts = new List<string>();
            for (int i = 0; i < relativeToParts.Count; ++i) {
                finalParts.Add("..");
            }
            for (int i = 0; i < pathParts.Count; ++i) {
                finalParts.Add(pathParts[i]);
            }

            return CombinePath(finalParts.ToArray());
        }
    }
}
