namespace netstd Test.Math

struct Vector3 { 1: required double X, 2: required double Y, 3: required double Z }

struct Quaternion { 1: required double W, 2: required double X, 3: required double Y, 4: required double Z }

struct Pose { 1: required Vector3 Position, 2: required Quaternion Rotation }
