DejaVu Sans Mono
Regular
