// Placeholder: polygon shader (3D draws nothing in this build).
