// Stand-in for the Java side of the dotnetj client: describes a class for Stuber in the
// member-entry format of PROTOCOL.md, by reflection.
package com.brirovan.dotnetj.classinfo;

import java.lang.reflect.*;
import java.util.*;

public class ClassInfo {

    /** "$i" or "extends"/"implements" entries, then one entry per public declared member, ';'-separated. */
    public static String getClassInfo(String fullName) throws ClassNotFoundException {
        Class<?> c = Class.forName(fullName, false, ClassInfo.class.getClassLoader());
        List<String> entries = new ArrayList<>();
        if (c.isInterface()) {
            entries.add("$i");
        } else {
            if (c.getSuperclass() != null) entries.add("extends " + c.getSuperclass().getTypeName());
            if (c.getInterfaces().length > 0) entries.add("implements " + names(c.getInterfaces(), " "));
            for (Constructor<?> k : c.getConstructors())
                entries.add("#ctor(" + names(k.getParameterTypes(), ",") + ")");
        }
        for (Method m : reported(c)) {
            if (covariant(c, m)) continue;
            entries.add((Modifier.isStatic(m.getModifiers()) ? "static " : "")
                + (Modifier.isAbstract(m.getModifiers()) ? "abstract " : "")
                + m.getReturnType().getTypeName() + " " + m.getName()
                + "(" + names(m.getParameterTypes(), ",") + ")");
        }
        return String.join(";", entries);
    }

    /** Public methods declared by the class itself, no synthetic or bridge ones. */
    private static List<Method> reported(Class<?> c) {
        List<Method> list = new ArrayList<>();
        for (Method m : c.getDeclaredMethods())
            if (Modifier.isPublic(m.getModifiers()) && !m.isSynthetic() && !m.isBridge()) list.add(m);
        return list;
    }

    private static String names(Class<?>[] types, String separator) {
        StringJoiner j = new StringJoiner(separator);
        for (Class<?> t : types) j.add(t.getTypeName());
        return j.toString();
    }

    /** True when a supertype declares m's name and parameter types with another return type. */
    private static boolean covariant(Class<?> c, Method m) {
        Deque<Class<?>> types = new ArrayDeque<>(supertypes(c));
        Set<Class<?>> seen = new HashSet<>();
        while (!types.isEmpty()) {
            Class<?> t = types.poll();
            if (!seen.add(t)) continue;
            for (Method s : reported(t))
                if (s.getName().equals(m.getName()) && s.getReturnType() != m.getReturnType()
                        && Arrays.equals(s.getParameterTypes(), m.getParameterTypes()))
                    return true;
            types.addAll(supertypes(t));
        }
        return false;
    }

    private static List<Class<?>> supertypes(Class<?> c) {
        List<Class<?>> list = new ArrayList<>(Arrays.asList(c.getInterfaces()));
        if (c.getSuperclass() != null) list.add(c.getSuperclass());
        return list;
    }
}
