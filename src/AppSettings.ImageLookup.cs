/*
 * Resolves image and helper file names to full paths by checking the file system in a fixed order
 * of folders. The folders are built from the settings fields: baseDirectory, the country folder,
 * and the alternate, primary and CD image folders. The image finders share one pattern: they build
 * a folder path in a StringBuilder, append the file name, and then either test that path directly
 * or pass it to CheckAllFileTypes, which adds each of eight string-table suffixes and returns the
 * first file that exists. Each finder returns the first hit, or String.Empty on a miss.
 * FindAlbumGen instead updates aGenPathValue, and SaveSettings passes a default file under
 * baseDirectory to its overload.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace SyvoTo {
  /// <summary>Application settings.</summary>
  public partial class AppSettings {
    /// <summary>
    /// Find image on the Image path.
    /// </summary>
    /// <param name="fileName">Image file name</param>
    /// <param name="loc">Image file search location</param>
    /// <returns>The full path name of the image</returns>
    public String FindUserImage(String fileName, ImageLoc loc, Boolean isCdAvail) {
      // Searches up to four roots in turn: the string-table subfolder of baseDirectory,
      // DirAltImage, dirHdImageValue and the CD image folder. Each root gets the country folder
      // when one is set, then whatever AdjustSubFolder adds for loc, then the file name. The first
      // existing file wins, and a miss everywhere returns String.Empty.
      StringBuilder s = new StringBuilder();
      String ext = Path.GetExtension(fileName).ToUpper();

      #region Image is an absolute path name
      // A name is used as given when loc is Absolute, when it is empty, or when it contains a
      // directory separator. So a name such as "sub\pic" skips the folder search entirely even if
      // loc is not Absolute.
      if (loc == ImageLoc.Absolute || fileName.Length == 0 ||
          fileName.IndexOf(Path.DirectorySeparatorChar) >= 0) {
        // Fully qualified file name provided
        if (fileName.Length == 0) {
          // Empty input comes back unchanged, which is the same empty string the method returns on
          // a miss.
          return fileName;
        }
        if (!File.Exists(fileName)) {
          // A missing file with no extension is retried with each of eight string-table suffixes
          // in the order written, and the first one that exists is returned. A missing file that
          // already has an extension is not retried.
          if (ext.Length == 0) {
            // Check for all image extensions
            if (File.Exists(fileName + Embedded.StringTable.GetString(32453))) {
              fileName = fileName + Embedded.StringTable.GetString(32453);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32462))) {
              fileName = fileName + Embedded.StringTable.GetString(32462);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32471))) {
              fileName = fileName + Embedded.StringTable.GetString(32471);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32480))) {
              fileName = fileName + Embedded.StringTable.GetString(32480);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32491))) {
              fileName = fileName + Embedded.StringTable.GetString(32491);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32509))) {
              fileName = fileName + Embedded.StringTable.GetString(32509);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32500))) {
              fileName = fileName + Embedded.StringTable.GetString(32500);
            }
            else if (File.Exists(fileName + Embedded.StringTable.GetString(32520))) {
              fileName = fileName + Embedded.StringTable.GetString(32520);
            }
            else {
              return String.Empty;
            }
          }
          else {
            return String.Empty;
          }
        }
        return fileName;
      }
      #endregion

      #region Image is a file name
      // The comparison is case-sensitive against the uppercased extension. For "map.xyz", ext is
      // ".XYZ"; if that matches an entry, four characters are cut and "map" remains, so
      // CheckAllFileTypes can add a suffix without doubling it. Either way ext ends up empty.
      if (ext.Equals(Embedded.StringTable.GetString(32542)) || ext.Equals(Embedded.StringTable.GetString(32551)) ||
          ext.Equals(Embedded.StringTable.GetString(32560)) || ext.Equals(Embedded.StringTable.GetString(32571)) ||
          ext.Equals(Embedded.StringTable.GetString(32580)) || ext.Equals(Embedded.StringTable.GetString(32589)) ||
          ext.Equals(Embedded.StringTable.GetString(32598)) || ext.Equals(Embedded.StringTable.GetString(32607))) {
        fileName = fileName.Substring(0, fileName.Length - ext.Length);
        ext = String.Empty;
      }
      else {
        ext = String.Empty;
      }
      // The first root is the string-table subfolder under baseDirectory. The country folder is
      // inserted only when countryFolderValue is non-empty.
      s = s.Append(Path.Combine(baseDirectory, Embedded.StringTable.GetString(32529)));
      if (countryFolderValue.Length > 0) {
        s = s.Append(Path.DirectorySeparatorChar).Append(countryFolderValue);
      }
      // AdjustSubFolder edits the shared builder in place for loc, so it has to run after the
      // country folder is added and before the file name is appended.
      AdjustSubFolder(s, loc);
      s.Append(Path.DirectorySeparatorChar).Append(fileName);
      String c;
      if (ext.Length == 0) {
        c = CheckAllFileTypes(s.ToString());
        if (c.Length > 0) {
          return c;
        }
      }
      else {
        c = s.ToString();
        if (File.Exists(c)) {
          return c;
        }
      }
      // Try the alternate image directory
      if (DirAltImage.Length > 0) {
        // Setting Length to 0 clears the builder, so the same StringBuilder is reused for the next
        // root.
        s.Length = 0;
        s.Append(DirAltImage);
        if (countryFolderValue.Length > 0) {
          s = s.Append(Path.DirectorySeparatorChar).Append(countryFolderValue);
        }
        AdjustSubFolder(s, loc);
        s.Append(Path.DirectorySeparatorChar).Append(fileName);
        if (ext.Length == 0) {
          c = CheckAllFileTypes(s.ToString());
          if (c.Length > 0) {
            return c;
          }
        }
        else {
          c = s.ToString();
          if (File.Exists(c)) {
            return c;
          }
        }
      }
      // Try the primary image path
      if (dirHdImageValue.Length > 0) {
        // Same layout as the earlier roots, under dirHdImageValue; skipped when that field is
        // empty.
        s.Length = 0;
        s.Append(dirHdImageValue);
        if (countryFolderValue.Length > 0) {
          s = s.Append(Path.DirectorySeparatorChar).Append(countryFolderValue);
        }
        AdjustSubFolder(s, loc);
        s.Append(Path.DirectorySeparatorChar).Append(fileName);
        if (ext.Length == 0) {
          c = CheckAllFileTypes(s.ToString());
          if (c.Length > 0) {
            return c;
          }
        }
        else {
          c = s.ToString();
          if (File.Exists(c)) {
            return c;
          }
        }
      }
      // Try the CD image folder as a last resort
      if (cdImageFolder.Length > 0) {
        // The CD root is tried only when a CD folder is configured, the caller passes isCdAvail as
        // true and disableCd is false. The string-table folder 4142 is combined under
        // cdImageFolder.
        if (isCdAvail) {
          if (!disableCd) {
            s.Length = 0;
            s.Append(Path.Combine(cdImageFolder, Embedded.StringTable.GetString(4142)));
            if (countryFolderValue.Length > 0) {
              s = s.Append(Path.DirectorySeparatorChar).Append(countryFolderValue);
            }
            AdjustSubFolder(s, loc);
            s.Append(Path.DirectorySeparatorChar).Append(fileName);
            if (ext.Length == 0) {
              c = CheckAllFileTypes(s.ToString());
              if (c.Length > 0) {
                return c;
              }
            }
            else {
              c = s.ToString();
              if (File.Exists(c)) {
                return c;
              }
            }
          }
        }
      }
      #endregion

      return String.Empty;
    }

    /// <summary>
    /// Find an alternate image on the administrator paths.
    /// </summary>
    public String FindAltImage(String fileName, ImageLoc loc) {
      // Works like FindUserImage without the absolute-path branch and without the last two roots.
      // Only the baseDirectory subfolder and DirAltImage are searched, so a name containing
      // separators is appended as a relative part.
      StringBuilder s = new StringBuilder();
      String ext = Path.GetExtension(fileName).ToUpper();
      if (ext.Equals(Embedded.StringTable.GetString(32542)) || ext.Equals(Embedded.StringTable.GetString(32551)) ||
          ext.Equals(Embedded.StringTable.GetString(32560)) || ext.Equals(Embedded.StringTable.GetString(32571)) ||
          ext.Equals(Embedded.StringTable.GetString(32580)) || ext.Equals(Embedded.StringTable.GetString(32589)) ||
          ext.Equals(Embedded.StringTable.GetString(32598)) || ext.Equals(Embedded.StringTable.GetString(32607))) {
        fileName = fileName.Substring(0, fileName.Length - ext.Length);
        ext = String.Empty;
      }
      else {
        ext = String.Empty;
      }
      s.Append(Path.Combine(baseDirectory, Embedded.StringTable.GetString(32529)));
      if (countryFolderValue.Length > 0) {
        s = s.Append(Path.DirectorySeparatorChar).Append(countryFolderValue);
      }
      AdjustSubFolder(s, loc);
      s.Append(Path.DirectorySeparatorChar).Append(fileName);
      String c;
      if (ext.Length == 0) {
        c = CheckAllFileTypes(s.ToString());
        if (c.Length > 0) {
          return c;
        }
      }
      else {
        c = s.ToString();
        if (File.Exists(c)) {
          return c;
        }
      }
      // Try the alternate image directory
      if (DirAltImage.Length > 0) {
        s.Length = 0;
        s.Append(DirAltImage);
        if (countryFolderValue.Length > 0) {
          s = s.Append(Path.DirectorySeparatorChar).Append(countryFolderValue);
        }
        AdjustSubFolder(s, loc);
        s.Append(Path.DirectorySeparatorChar).Append(fileName);
        if (ext.Length == 0) {
          c = CheckAllFileTypes(s.ToString());
          if (c.Length > 0) {
            return c;
          }
        }
        else {
          c = s.ToString();
          if (File.Exists(c)) {
            return c;
          }
        }
      }
      return String.Empty;
    }

    /// <summary>
    /// Find an image in the fixed subfolder of the current image folder.
    /// </summary>
    public String FindSPIImage(String fileName) {
      // Searches a fixed string-table subfolder beneath the country folder in three roots: the
      // baseDirectory image subfolder, dirHdImageValue, then the CD folder. The extension is not
      // stripped here: a name with an extension is tested exactly, and one without goes through
      // CheckAllFileTypes.
      StringBuilder s = new StringBuilder();
      String ext = Path.GetExtension(fileName).ToUpper();
      s.Append(Path.Combine(baseDirectory, Embedded.StringTable.GetString(32529)));
      s.Append(Path.DirectorySeparatorChar);
      // The country folder and its separators are appended unconditionally here, unlike in
      // FindUserImage.
      s.Append(countryFolderValue);
      s.Append(Path.DirectorySeparatorChar);
      s.Append(Embedded.StringTable.GetString(32440));
      s.Append(Path.DirectorySeparatorChar);
      s.Append(fileName);
      String c;
      if (ext.Length == 0) {
        c = CheckAllFileTypes(s.ToString());
        if (c.Length > 0) {
          return c;
        }
      }
      else {
        c = s.ToString();
        if (File.Exists(c)) {
          return c;
        }
      }
      // Try the primary image path
      if (dirHdImageValue.Length > 0) {
        s.Length = 0;
        s.Append(dirHdImageValue);
        s.Append(Path.DirectorySeparatorChar);
        s.Append(countryFolderValue);
        s.Append(Path.DirectorySeparatorChar);
        s.Append(Embedded.StringTable.GetString(32440));
        s.Append(Path.DirectorySeparatorChar);
        s.Append(fileName);
        if (ext.Length == 0) {
          c = CheckAllFileTypes(s.ToString());
          if (c.Length > 0) {
            return c;
          }
        }
        else {
          c = s.ToString();
          if (File.Exists(c)) {
            return c;
          }
        }
      }
      // Try the CD image folder
      if (cdImageFolder.Length > 0 && !disableCd) {
        // The CD root here depends only on cdImageFolder and disableCd; there is no availability
        // parameter as in FindUserImage.
        s.Length = 0;
        s.Append(Path.Combine(cdImageFolder, Embedded.StringTable.GetString(4142)));
        s.Append(Path.DirectorySeparatorChar);
        s.Append(countryFolderValue);
        s.Append(Path.DirectorySeparatorChar);
        s.Append(Embedded.StringTable.GetString(32440));
        s.Append(Path.DirectorySeparatorChar);
        s.Append(fileName);
        if (ext.Length == 0) {
          c = CheckAllFileTypes(s.ToString());
          if (c.Length > 0) {
            return c;
          }
        }
        else {
          c = s.ToString();
          if (File.Exists(c)) {
            return c;
          }
        }
      }
      return String.Empty;
    }

    /// <summary>
    /// Locate the album generator installation folder.
    /// </summary>
    public void FindAlbumGen() {
      // Candidates are tried in order: the current aGenPathValue, a fixed string-table folder,
      // then a folder named in a pointer file located through an environment variable. A folder
      // qualifies only if it contains the string-table marker file 32618.
      StreamReader r = null;
      try {
        // An existing value that still passes the check is kept untouched.
        if (aGenPathValue.Length > 0) {
          if (Directory.Exists(aGenPathValue)) {
            if (File.Exists(Path.Combine(aGenPathValue, Embedded.StringTable.GetString(32618)))) {
              return;
            }
          }
        }
        String s = Embedded.StringTable.GetString(32643);
        if (Directory.Exists(s)) {
          if (File.Exists(Path.Combine(s, Embedded.StringTable.GetString(32618)))) {
            aGenPathValue = s;
            return;
          }
        }
        // The second variable is read only when the first is null or empty.
        if (String.IsNullOrEmpty(s = System.Environment.GetEnvironmentVariable(Embedded.StringTable.GetString(32666)))) {
          s = System.Environment.GetEnvironmentVariable(Embedded.StringTable.GetString(32687));
        }
        // If neither variable is set, s is null and s.Length throws; the catch then clears
        // aGenPathValue. Values of three characters or fewer are skipped and leave aGenPathValue
        // as it was.
        if (s.Length > 3) {
          // A drive path keeps only the drive, so "D:\Data\Home" gives "D:". A value starting with
          // string-table entry 18191 is reduced by Common.GetUNCRoot, and any other form yields
          // empty, so no pointer file is read.
          if (s[1] == ':' && s[2] == Path.DirectorySeparatorChar) {
            s = s.Substring(0, 2);
          }
          else if (s.StartsWith(Embedded.StringTable.GetString(18191))) {
            s = Common.GetUNCRoot(s);
          }
          else {
            s = String.Empty;
          }
          if (s.Length > 0) {
            // Appends three string-table segments to the root, each after a separator, to name the
            // pointer file whose first line is read.
            s = s + Path.DirectorySeparatorChar + Embedded.StringTable.GetString(32700)
              + Path.DirectorySeparatorChar + Embedded.StringTable.GetString(32715)
              + Path.DirectorySeparatorChar + Embedded.StringTable.GetString(32722);
          }
          if (s.Length > 0) {
            if (File.Exists(s)) {
              r = File.OpenText(s);
              // Only the first line is used. If the file is empty, ReadLine returns null and
              // path.Length throws into the catch.
              String path = r.ReadLine();
              r.Close();
              r.Dispose();
              r = null;
              if (path.Length > 0 && Directory.Exists(path)) {
                if (File.Exists(Path.Combine(path, Embedded.StringTable.GetString(32618)))) {
                  aGenPathValue = path;
                  return;
                }
              }
            }
          }
        }
      }
      catch {
        // Any exception closes a reader that is still open and clears aGenPathValue. If the search
        // finishes with no match and no exception, aGenPathValue keeps its earlier value.
        if (r != null) {
          r.Close(); r.Dispose(); r = null;
        }
        aGenPathValue = String.Empty;
      }
    }

    /// <summary>
    /// Find a small or large flag image.
    /// </summary>
    public String FindFlagImage(String fileName, Boolean small) {
      // The flag folder comes from GetAppSubfolder with a string-table name, followed by the small
      // or large string-table subfolder. The name is tested exactly, with no extension probing.
      StringBuilder s = new StringBuilder();
      s.Append(GetAppSubfolder(Embedded.StringTable.GetString(32741)));
      s.Append(Path.DirectorySeparatorChar);
      if (small) {
        s.Append(Embedded.StringTable.GetString(32770));
      }
      else {
        s.Append(Embedded.StringTable.GetString(32781));
      }
      s.Append(Path.DirectorySeparatorChar);
      s.Append(fileName);
      String c = s.ToString();
      if (File.Exists(c)) {
        return c;
      }
      return String.Empty;
    }

    /// <summary>
    /// Find a DSA image.
    /// </summary>
    public String FindDSAImage(String fileName) {
      // Tests the exact name in another GetAppSubfolder folder and returns empty when the file is
      // missing.
      StringBuilder s = new StringBuilder();
      s.Append(GetAppSubfolder(Embedded.StringTable.GetString(32792)));
      s.Append(Path.DirectorySeparatorChar);
      s.Append(fileName);
      String c = s.ToString();
      if (File.Exists(c)) {
        return c;
      }
      return String.Empty;
    }

    /// <summary>
    /// Find a Chroma image.
    /// </summary>
    public String FindChromaImage(String fileName) {
      // Same exact-name test as FindDSAImage, in a different GetAppSubfolder folder.
      StringBuilder s = new StringBuilder();
      s.Append(GetAppSubfolder(Embedded.StringTable.GetString(32817)));
      s.Append(Path.DirectorySeparatorChar);
      s.Append(fileName);
      String c = s.ToString();
      if (File.Exists(c)) {
        return c;
      }
      return String.Empty;
    }

    /// <summary>
    /// Find an H2O image.
    /// </summary>
    public String FindH2OImage(String fileName) {
      // Same exact-name test as FindDSAImage, in a different GetAppSubfolder folder.
      StringBuilder s = new StringBuilder();
      s.Append(GetAppSubfolder(Embedded.StringTable.GetString(32848)));
      s.Append(Path.DirectorySeparatorChar);
      s.Append(fileName);
      String c = s.ToString();
      if (File.Exists(c)) {
        return c;
      }
      return String.Empty;
    }

    /// <summary>
    /// Image File Extensions this program should choose from.
    /// </summary>
    public static String ImageFileExtensions() {
      // Returns the string-table entry as is; its contents are not parsed or checked here.
      return Embedded.StringTable.GetString(32873);
    }

    /// <summary>
    /// Filter to use for the Windows open and save dialog boxes.
    /// </summary>
    public static String ImageFileFilter() {
      return Embedded.StringTable.GetString(32972);
    }

    /// <summary>
    /// Check all image file types for a fully qualified path.
    /// </summary>
    public String CheckAllFileTypes(String path) {
      // Appends each of eight string-table suffixes to path in the order written and returns the
      // first existing file, or String.Empty if none exists. Entries 32480 and 32471 are tried in
      // the opposite order to the absolute branch of FindUserImage, which matters only when both
      // files exist.
      String s;
      s = path.ToString() + Embedded.StringTable.GetString(32453);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32462);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32480);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32471);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32491);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32509);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32500);
      if (File.Exists(s)) {
        return s;
      }
      s = path.ToString() + Embedded.StringTable.GetString(32520);
      if (File.Exists(s)) {
        return s;
      }
      return String.Empty;
    }
    /// <summary>
    /// Save the settings to the default save location.
    /// </summary>
    public Boolean SaveSettings() {
      // The default file is a string-table name directly under baseDirectory, and the result is
      // whatever the overload returns.
      return SaveSettings(Path.Combine(baseDirectory, Embedded.StringTable.GetString(33244)));
    }
  }
}
