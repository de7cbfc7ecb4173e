// Stand-in for the Java side of the dotnetj client: tells Stuber which classes and interfaces
// to generate, the requested ones and every type that their descriptions use, transitively.
package com.brirovan.dotnetj.server;

import com.brirovan.dotnetj.classinfo.ClassInfo;
import java.util.*;

public class Helper {
    private final List<String> classes = new ArrayList<>();
    private final List<String> usedClasses = new ArrayList<>();
    private final List<String> interfaces = new ArrayList<>();
    private final List<String> usedInterfaces = new ArrayList<>();

    public static Helper getClasses(String[] names) throws ClassNotFoundException {
        Helper h = new Helper();
        Set<String> seen = new HashSet<>(Arrays.asList(names));
        Deque<String> todo = new ArrayDeque<>(Arrays.asList(names));
        while (!todo.isEmpty()) {
            String name = todo.poll();
            String info = ClassInfo.getClassInfo(name);
            boolean requested = Arrays.asList(names).contains(name);
            boolean isInterface = info.startsWith("$i");
            (isInterface ? (requested ? h.interfaces : h.usedInterfaces) : (requested ? h.classes : h.usedClasses)).add(name);
            for (String type : usedTypes(info))
                if (seen.add(type)) todo.add(type);
        }
        return h;
    }

    /** The types an entry list names: parent, interfaces, return and parameter types. */
    private static List<String> usedTypes(String info) {
        List<String> types = new ArrayList<>();
        for (String entry : info.split(";")) {
            if (entry.startsWith("extends ")) {
                types.add(entry.substring(8));
            } else if (entry.startsWith("implements ")) {
                types.addAll(Arrays.asList(entry.substring(11).split(" ")));
            } else if (entry.contains("(")) {
                String head = entry.substring(0, entry.indexOf('('));
                String[] words = head.split(" ");
                if (words.length > 1) types.add(words[words.length - 2]);
                String args = entry.substring(entry.indexOf('(') + 1, entry.lastIndexOf(')'));
                if (!args.isEmpty()) types.addAll(Arrays.asList(args.split(",")));
            }
        }
        List<String> result = new ArrayList<>();
        for (String t : types) {
            String element = t.replace("[]", "");
            if (element.contains(".") && !element.equals("java.lang.String")) result.add(element);
        }
        return result;
    }

    public String[] getClasses() { return classes.toArray(new String[0]); }

    public String[] getUsedClasses() { return usedClasses.toArray(new String[0]); }

    public String[] getInterfaces() { return interfaces.toArray(new String[0]); }

    public String[] getUsedInterfaces() { return usedInterfaces.toArray(new String[0]); }
}
