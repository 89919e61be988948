// Placeholder: skinned-model shader (3D draws nothing in this build).
