#!/usr/bin/env python3
# Turns the R.java that aapt writes into the C# Resource class, named the way Xamarin.Android's
# Resource.designer.cs names it (R.id -> Resource.Id, R.dimen -> Resource.Dimension, ...).
# Usage: RJavaToResource.py <aapt -J folder> <Resource.cs> <namespace>
import glob, os, re, sys
import xml.etree.ElementTree as ET

KINDS = {"attr": "Attribute", "bool": "Boolean", "dimen": "Dimension", "anim": "Animation"}
folder, target, namespace = sys.argv[1:4]
java = open(glob.glob(folder + "/**/R.java", recursive=True)[0]).read()
java = re.sub(r"/\*.*?\*/", "", java, flags=re.S)
lines = ["namespace " + namespace + " {", "public partial class Resource {"]
for kind, body in re.findall(r"static final class (\w+) \{(.*?)\n    \}", java, re.S):
    lines.append("public partial class " + KINDS.get(kind, kind.capitalize()) + " {")
    for array, name, value in re.findall(r"int(\[\])? (\w+) ?= ?(\{[^}]*\}|[^;]+);", body):
        if array:
            lines.append("public static int[] " + name + " = new int[] " + " ".join(value.split()) + ";")
        else:
            lines.append("public const int " + name + " = " + value + ";")
    lines.append("}")
lines.append("}")

# The classes the layouts declare for their roots and ids, where a class of the app is named: the
# Android stand-in has no layout inflation and makes these from LayoutInflater.ViewTypes.
android_id = "{http://schemas.android.com/apk/res/android}id"
types = {}
for path in sorted(glob.glob(os.path.join(os.path.dirname(os.path.abspath(__file__)), "Resources", "layout*", "*.xml"))):
    root = ET.parse(path).getroot()
    for element in root.iter():
        if element.tag.startswith(namespace + "."):
            if element is root:
                types["Layout." + os.path.splitext(os.path.basename(path))[0]] = element.tag
            if element.get(android_id, "").startswith("@"):
                types["Id." + element.get(android_id).split("/")[1]] = element.tag
lines += ["#pragma warning disable CA2255", "static class LayoutViewTypes {", "[System.Runtime.CompilerServices.ModuleInitializer]",
          "internal static void Register() {"]
lines += ["Android.Views.LayoutInflater.ViewTypes[Resource." + key + "] = typeof(global::" + tag + ");"
          for key, tag in sorted(types.items())]
lines += ["}", "}"]
open(target, "w").write("\n".join(lines + ["}", ""]))
