#!/usr/bin/env python3
# Turns the R.java that aapt writes into the C# Resource class, named the way Xamarin.Android's
# Resource.designer.cs names it (R.id -> Resource.Id, R.dimen -> Resource.Dimension, ...).
# Usage: RJavaToResource.py <aapt -J folder> <Resource.cs> <namespace>
import glob, re, sys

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
open(target, "w").write("\n".join(lines + ["}", "}", ""]))
