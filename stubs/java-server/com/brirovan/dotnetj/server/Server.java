// Stand-in for the Java side of the dotnetj client: a small TCP server, written from what
// the client code sends and reads (see PROTOCOL.md beside the repository), that creates and
// calls Java objects by reflection and keeps them in a leased object table.
// Start: java -cp <classes> com.brirovan.dotnetj.server.Server [port] [leaseSeconds]
package com.brirovan.dotnetj.server;

import java.io.*;
import java.lang.reflect.*;
import java.net.*;
import java.nio.charset.StandardCharsets;
import java.util.*;

public class Server {
    static final String NULL_REFID = "00000000";
    static final String CLASS_PREFIX = "java?";

    private final short leaseSeconds;
    private final Map<String, Object[]> table = new HashMap<>(); // refid -> {object, expiry millis}
    private long nextId = 1;

    public Server(short leaseSeconds) {
        this.leaseSeconds = leaseSeconds;
    }

    public static void main(String[] args) throws IOException {
        int port = args.length > 0 ? Integer.parseInt(args[0]) : 1604;
        short lease = args.length > 1 ? Short.parseShort(args[1]) : 300;
        ServerSocket listener = new ServerSocket(port, 50, InetAddress.getByName("127.0.0.1"));
        System.out.println("Listening on 127.0.0.1:" + listener.getLocalPort());
        System.out.flush();
        Server server = new Server(lease);
        while (true) {
            Socket s = listener.accept();
            Thread t = new Thread(() -> server.serve(s));
            t.setDaemon(true);
            t.start();
        }
    }

    void serve(Socket s) {
        try (Socket socket = s) {
            DataInputStream in = new DataInputStream(new BufferedInputStream(socket.getInputStream()));
            ByteArrayOutputStream bytes = new ByteArrayOutputStream();
            handle(in, new DataOutputStream(bytes));
            OutputStream out = socket.getOutputStream();
            out.write(bytes.toByteArray());
            out.flush();
        } catch (IOException e) {
            System.err.println("Request failed: " + e);
        }
    }

    void handle(DataInputStream in, DataOutputStream out) throws IOException {
        int kind = in.readUnsignedByte();
        dropExpired();
        if (kind == 2) {
            out.writeByte(2);
        } else if (kind == 3) {
            int what = in.readUnsignedByte();
            String refid = readString2(in);
            out.writeByte(3);
            if (what == 1) {
                short wanted = in.readShort();
                out.writeByte(1);
                out.writeShort(renew(refid, (short) Math.max(0, Math.min(wanted, leaseSeconds))));
            } else {
                synchronized (table) { table.remove(refid); }
                out.writeByte(2);
            }
        } else if (kind == 1) {
            out.writeByte(1);
            Call call = readCall(in);
            try {
                call.run(out);
            } catch (Throwable t) {
                if (t instanceof InvocationTargetException && t.getCause() != null) t = t.getCause();
                out.writeByte(0);
                writeObject(out, t);
            }
        } else {
            throw new IOException("Unknown message kind " + kind);
        }
    }

    // ---- object table ----

    String put(Object o) {
        synchronized (table) {
            String refid = String.format("%08d", nextId++);
            table.put(refid, new Object[]{o, System.currentTimeMillis() + leaseSeconds * 1000L});
            return refid;
        }
    }

    Object get(String refid) {
        synchronized (table) {
            Object[] entry = table.get(refid);
            if (entry == null) throw new IllegalStateException("No such object: " + refid);
            return entry[0];
        }
    }

    short renew(String refid, short seconds) {
        synchronized (table) {
            Object[] entry = table.get(refid);
            if (entry == null) return 0;
            entry[1] = Math.max((Long) entry[1], System.currentTimeMillis() + seconds * 1000L);
            return seconds;
        }
    }

    void dropExpired() {
        long now = System.currentTimeMillis();
        synchronized (table) {
            table.values().removeIf(e -> (Long) e[1] < now);
        }
    }

    static boolean isNullRefid(String refid) {
        return refid.chars().allMatch(c -> c == '0');
    }

    // ---- reading ----

    static String readString2(DataInputStream in) throws IOException {
        byte[] b = new byte[in.readUnsignedShort()];
        in.readFully(b);
        return new String(b, StandardCharsets.UTF_8);
    }

    static String readString4(DataInputStream in) throws IOException {
        int l = in.readInt();
        if (l < 0) return null;
        byte[] b = new byte[l];
        in.readFully(b);
        return new String(b, StandardCharsets.UTF_8);
    }

    /** An element type on the wire: its code, and for 0x04 the class name that follows. */
    static Class<?> readArrayType(DataInputStream in) throws IOException {
        int code = in.readUnsignedByte();
        return code == 4 ? loadOr(readString2(in), Object.class) : typeOf(code);
    }

    static Class<?> typeOf(int code) throws IOException {
        switch (code) {
            case 0x08: return boolean.class;
            case 0x09: return byte.class;
            case 0x0A: return short.class;
            case 0x0B: return char.class;
            case 0x0C: return int.class;
            case 0x0D: return float.class;
            case 0x0E: return long.class;
            case 0x0F: return double.class;
            case 0x10: return String.class;
            default: throw new IOException("Unknown type code " + code);
        }
    }

    static Class<?> loadOr(String name, Class<?> fallback) {
        try {
            return Class.forName(name);
        } catch (ClassNotFoundException | LinkageError e) {
            return fallback;
        }
    }

    static int[] readInts(DataInputStream in) throws IOException {
        int[] v = new int[in.readUnsignedByte()];
        for (int i = 0; i < v.length; i++) v[i] = in.readInt();
        return v;
    }

    static Object readPrimitive(DataInputStream in, Class<?> t) throws IOException {
        if (t == boolean.class) return in.readUnsignedByte() != 0;
        if (t == byte.class) return in.readByte();
        if (t == short.class) return in.readShort();
        if (t == char.class) return in.readChar();
        if (t == int.class) return in.readInt();
        if (t == float.class) return in.readFloat();
        if (t == long.class) return in.readLong();
        if (t == double.class) return in.readDouble();
        return readString4(in);
    }

    /** A parameter: its value or refid(s), and the Java type it is declared as (null when unknown). */
    static final class Arg {
        final Object value;
        final Class<?> declared;
        final String refid;
        final String[] refids;

        Arg(Object value, Class<?> declared, String refid, String[] refids) {
            this.value = value;
            this.declared = declared;
            this.refid = refid;
            this.refids = refids;
        }

        /** Object references are looked up when the call runs, where a missing one is an exception reply. */
        Object resolve(Server s) {
            if (refid != null) return isNullRefid(refid) ? null : s.get(refid);
            for (int i = 0; refids != null && i < refids.length; i++)
                if (refids[i] != null && !isNullRefid(refids[i])) Array.set(value, i, s.get(refids[i]));
            return value;
        }
    }

    Arg readArg(DataInputStream in) throws IOException {
        int code = in.readUnsignedByte();
        if (code == 0x04) {
            String refid = readString2(in);
            return new Arg(null, loadOr(readString2(in), null), refid, null);
        }
        if (code == 0x40) {
            String refid = readString2(in);
            Class<?> type = readArrayType(in);
            int rank = in.readUnsignedByte();
            return new Arg(null, Array.newInstance(type, new int[rank]).getClass(), refid, null);
        }
        if (code == 0x41) {
            Class<?> type = readArrayType(in);
            int length = in.readInt();
            Object array = Array.newInstance(type, length);
            String[] refids = new String[length];
            for (int i = 0; i < length; i++) {
                if (type.isPrimitive() || type == String.class) Array.set(array, i, readPrimitive(in, type));
                else refids[i] = readString2(in);
            }
            return new Arg(array, array.getClass(), null, refids);
        }
        Class<?> type = typeOf(code);
        return new Arg(readPrimitive(in, type), type, null, null);
    }

    // ---- calls ----

    /** A parsed call; running it writes the result after the call kind byte. */
    interface Call {
        void run(DataOutputStream out) throws Exception;
    }

    Call readCall(DataInputStream in) throws IOException {
        int op = in.readUnsignedByte();
        if (op == 0x00) {
            String refid = readString2(in);
            boolean field = in.readUnsignedByte() == 3;
            String name = readString2(in);
            boolean byValue = in.readUnsignedByte() == 1;
            Arg[] args = readArgs(in);
            return out -> invoke(refid, field, name, byValue, resolve(args), args, out);
        }
        if (op == 0x01) {
            String className = readString2(in);
            in.readUnsignedByte(); // 0x01: create an instance
            Arg[] args = readArgs(in);
            return out -> {
                Class<?> c = Class.forName(className);
                Object[] values = resolve(args);
                Constructor<?> ctor = (Constructor<?>) choose(c.getConstructors(), args, values);
                if (ctor == null) throw new NoSuchMethodException(className + ".<init>" + describe(args));
                Object o = ctor.newInstance(values);
                out.writeByte(1);
                out.writeByte(0x04); // a created instance is always an object reference
                writeObject(out, o);
            };
        }
        if (op == 0x40) {
            Class<?> type = readArrayType(in);
            int[] lengths = readInts(in);
            readArgs(in);
            return out -> {
                Object a = Array.newInstance(type, lengths);
                out.writeByte(1);
                writeValue(out, a.getClass(), a, false);
            };
        }
        if (op == 0x3E || op == 0x3F) {
            String refid = readString2(in);
            int[] indices = readInts(in);
            Arg[] args = readArgs(in);
            return out -> {
                Object a = get(refid);
                Class<?> type = a.getClass();
                int last = indices.length - 1;
                for (int i = 0; i < last; i++) {
                    a = Array.get(a, indices[i]);
                    type = type.getComponentType();
                }
                // Everything that can throw runs before the RESULT byte, so that a failure is
                // answered as an exception reply.
                if (op == 0x3F) {
                    Array.set(a, indices[last], resolve(args)[0]);
                    out.writeByte(1);
                    out.writeByte(0x06);
                } else if (indices.length == 0 && Array.getLength(a) == 1) {
                    Object element = Array.get(a, 0);
                    out.writeByte(1);
                    writeValue(out, type.getComponentType(), element, true);
                } else if (indices.length == 0) {
                    out.writeByte(1);
                    writeValue(out, type, a, true);
                } else {
                    Object element = Array.get(a, indices[last]);
                    out.writeByte(1);
                    writeValue(out, type.getComponentType(), element, false);
                }
            };
        }
        throw new IOException("Unknown operation " + op);
    }

    Arg[] readArgs(DataInputStream in) throws IOException {
        Arg[] args = new Arg[in.readUnsignedByte()];
        for (int i = 0; i < args.length; i++) args[i] = readArg(in);
        return args;
    }

    Object[] resolve(Arg[] args) {
        Object[] values = new Object[args.length];
        for (int i = 0; i < args.length; i++) values[i] = args[i].resolve(this);
        return values;
    }

    void invoke(String refid, boolean field, String name, boolean byValue, Object[] values, Arg[] args,
                DataOutputStream out) throws Exception {
        boolean isClass = refid.startsWith(CLASS_PREFIX);
        Object target = isClass ? null : get(refid);
        Class<?> c = isClass ? Class.forName(refid.substring(CLASS_PREFIX.length())) : target.getClass();
        Class<?> type;
        Object result;
        if (field) {
            Field f = c.getField(name);
            if (isClass && !Modifier.isStatic(f.getModifiers())) throw new NoSuchFieldException(name);
            type = f.getType();
            result = f.get(target);
        } else {
            List<Method> candidates = new ArrayList<>();
            for (Method m : c.getMethods())
                if (m.getName().equals(name) && (!isClass || Modifier.isStatic(m.getModifiers())))
                    candidates.add(m);
            Method m = (Method) choose(candidates.toArray(new Method[0]), args, values);
            if (m == null) throw new NoSuchMethodException(c.getName() + "." + name + describe(args));
            m = accessible(m, c);
            type = m.getReturnType();
            result = m.invoke(target, values);
        }
        out.writeByte(1);
        writeValue(out, type, result, byValue);
    }

    /** A public method of a non-public class is called through a public type that declares it. */
    static Method accessible(Method m, Class<?> c) {
        if (Modifier.isPublic(m.getDeclaringClass().getModifiers())) return m;
        Deque<Class<?>> types = new ArrayDeque<>(Collections.singleton(c));
        while (!types.isEmpty()) {
            Class<?> t = types.poll();
            if (Modifier.isPublic(t.getModifiers())) {
                try {
                    return t.getMethod(m.getName(), m.getParameterTypes());
                } catch (NoSuchMethodException e) {
                    // look further up
                }
            }
            if (t.getSuperclass() != null) types.add(t.getSuperclass());
            types.addAll(Arrays.asList(t.getInterfaces()));
        }
        return m;
    }

    static String describe(Arg[] args) {
        StringJoiner j = new StringJoiner(",", "(", ")");
        for (Arg a : args) j.add(a.declared == null ? "?" : a.declared.getTypeName());
        return j.toString();
    }

    // ---- overload choice ----

    static final List<Class<?>> WIDENING = Arrays.asList(
        byte.class, short.class, char.class, int.class, long.class, float.class, double.class);

    static Class<?> box(Class<?> t) {
        return Array.get(Array.newInstance(t, 1), 0).getClass();
    }

    /** How well a parameter type takes an argument: -1 not at all, higher is closer. */
    static int score(Class<?> p, Arg a, Object value) {
        Class<?> d = a.declared;
        if (d != null && d.isPrimitive()) {
            if (p == d) return 4;
            if (p.isPrimitive()) {
                int from = WIDENING.indexOf(d), to = WIDENING.indexOf(p);
                boolean widens = from >= 0 && to > from && p != char.class;
                return widens ? 3 : -1;
            }
            return p.isAssignableFrom(box(d)) ? 2 : -1;
        }
        if (p.isPrimitive()) return -1;
        if (value != null) {
            if (!p.isInstance(value)) return -1;
            return p == d || p == value.getClass() ? 4 : 3;
        }
        if (d == null) return 1;
        return p == d ? 4 : p.isAssignableFrom(d) ? 3 : -1;
    }

    static Executable choose(Executable[] candidates, Arg[] args, Object[] values) {
        Executable best = null;
        int bestScore = -1;
        for (Executable e : candidates) {
            Class<?>[] params = e.getParameterTypes();
            if (params.length != args.length) continue;
            int total = 0;
            for (int i = 0; i < params.length && total >= 0; i++) {
                int s = score(params[i], args[i], values[i]);
                total = s < 0 ? -1 : total + s;
            }
            if (total > bestScore || (total == bestScore && total >= 0 && moreSpecific(e, best))) {
                best = e;
                bestScore = total;
            }
        }
        return best;
    }

    static boolean moreSpecific(Executable a, Executable b) {
        Class<?>[] pa = a.getParameterTypes(), pb = b.getParameterTypes();
        for (int i = 0; i < pa.length; i++)
            if (!pb[i].isAssignableFrom(pa[i])) return false;
        return true;
    }

    // ---- writing ----

    static void writeString2(DataOutputStream out, String s) throws IOException {
        byte[] b = s.getBytes(StandardCharsets.UTF_8);
        out.writeShort(b.length);
        out.write(b);
    }

    static void writeString4(DataOutputStream out, String s) throws IOException {
        if (s == null) {
            out.writeInt(-1);
            return;
        }
        byte[] b = s.getBytes(StandardCharsets.UTF_8);
        out.writeInt(b.length);
        out.write(b);
    }

    static int codeOf(Class<?> t) {
        int i = WIDENING.indexOf(t);
        if (t == boolean.class) return 0x08;
        if (i >= 0) return new int[]{0x09, 0x0A, 0x0B, 0x0C, 0x0E, 0x0D, 0x0F}[i];
        return t == String.class ? 0x10 : 0x04;
    }

    static void writePrimitive(DataOutputStream out, Class<?> t, Object v) throws IOException {
        if (t == boolean.class) out.writeByte((Boolean) v ? 1 : 0);
        else if (t == byte.class) out.writeByte((Byte) v);
        else if (t == short.class) out.writeShort((Short) v);
        else if (t == char.class) out.writeChar((Character) v);
        else if (t == int.class) out.writeInt((Integer) v);
        else if (t == float.class) out.writeFloat((Float) v);
        else if (t == long.class) out.writeLong((Long) v);
        else if (t == double.class) out.writeDouble((Double) v);
        else writeString4(out, (String) v);
    }

    /** An object as a reply carries it: refid, lease and its class name. */
    void writeObject(DataOutputStream out, Object o) throws IOException {
        writeString2(out, put(o));
        out.writeShort(leaseSeconds);
        writeString2(out, o.getClass().getName());
    }

    /** A result typed by its declared Java type, as PROTOCOL.md gives it. */
    void writeValue(DataOutputStream out, Class<?> type, Object v, boolean byValue) throws IOException {
        if (type == void.class || (v == null && type != String.class)) {
            out.writeByte(0x06);
            return;
        }
        int code = codeOf(type);
        if (code != 0x04) {
            out.writeByte(code);
            writePrimitive(out, type, v);
            return;
        }
        if (!type.isArray()) {
            out.writeByte(0x04);
            writeObject(out, v);
            return;
        }
        Class<?> element = type;
        int rank = 0;
        while (element.isArray()) {
            element = element.getComponentType();
            rank++;
        }
        int length = Array.getLength(v);
        if (byValue && rank == 1) {
            out.writeByte(0x41);
            out.writeByte(codeOf(element));
            out.writeInt(length);
            for (int i = 0; i < length; i++) {
                Object e = Array.get(v, i);
                if (codeOf(element) != 0x04) {
                    writePrimitive(out, element, e);
                } else if (e == null) {
                    writeString2(out, NULL_REFID);
                    out.writeShort(0);
                    writeString2(out, element.getName());
                } else {
                    writeObject(out, e);
                }
            }
            return;
        }
        out.writeByte(0x40);
        writeString2(out, put(v));
        out.writeShort(leaseSeconds);
        out.writeByte(codeOf(element));
        if (codeOf(element) == 0x04) writeString2(out, element.getName());
        out.writeByte(rank);
        for (Object a = v; rank-- > 0; a = a != null && Array.getLength(a) > 0 ? Array.get(a, 0) : null)
            out.writeInt(a == null ? 0 : Array.getLength(a));
    }
}
